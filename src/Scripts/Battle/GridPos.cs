using UnityEngine;

/// <summary>
/// Y grows upwards: GetTop adds to Y and GetBelow subtracts from it. The grid argument is the
/// number of cells to step.
/// </summary>
public struct GridPos
{
    public int X;
    public int Y;
    public GridPos (int x, int y)
    {
        X = x;
        Y = y;
    }

    public GridPos GetLeft(int grid = 1)
    {
        return new GridPos(X - grid, Y);
    }

    public GridPos GetRight(int grid = 1)
    {
        return new GridPos(X + grid, Y);
    }

    public GridPos GetTop(int grid = 1)
    {
        return new GridPos(X, Y + grid);
    }

    public GridPos GetBelow(int grid = 1)
    {
        return new GridPos(X, Y - grid);
    }

    /// <summary>
    /// Compare two grid position
    /// </summary>
    /// <returns>true if two grid cell are same position, return false otherwise</returns>
    /// <param name="pos">distinct position for compare</param>
    public bool Equals(GridPos pos)
    {
        return X == pos.X && Y == pos.Y;
    }

    /// <summary>
    /// Check if distinct position is neighbor with this position (x +- 1, y) or (x, y +- 1)
    /// </summary>
    /// <returns><c>true</c>, if of neighbor was ised, <c>false</c> otherwise.</returns>
    /// <param name="pos">distinct position for compare</param>
    public bool IsNeighborOf(GridPos pos)
    {
        // Only the four orthogonal cells count. A diagonal cell and the same cell both give false.
        return (X == pos.X && Mathf.Abs(Y - pos.Y) == 1) || (Y == pos.Y && Mathf.Abs(X - pos.X) == 1);
    }

    /// <summary>
    /// Check if distinct position is two unit away with this position (x +- 2, y) or (x, y +- 2)
    /// </summary>
    /// <returns><c>true</c>, if of two unit was ised, <c>false</c> otherwise.</returns>
    /// <param name="pos">distinct position for compare</param>
    public bool IsTwoUnit(GridPos pos)
    {
        // Same axis only: (0,0) and (2,0) give true, while (1,1) gives false.
        return (X == pos.X && Mathf.Abs(Y - pos.Y) == 2) || (Y == pos.Y && Mathf.Abs(X - pos.X) == 2);
    }

    /// <summary>
    /// Integer division truncates toward zero. For cells two apart, (1,0) and (3,0) give (2,0). For
    /// odd sums, (0,0) and (-3,0) give (-1,0).
    /// </summary>
    public GridPos getBetweenUnit (GridPos pos)
    {
        return new GridPos((X + pos.X) / 2, (Y + pos.Y) / 2);
    }

    /// <summary>
    /// Get grid positions around this grid position
    /// </summary>
    /// <returns>The grid position proceed Left, Right, Top, Below</returns>
    public GridPos[] GetNeighbors()
    {
        // The order is always Left, Right, Top, Below.
        GridPos[] positions = new GridPos[4];
        positions [0] = GetLeft();
        positions [1] = GetRight();
        positions [2] = GetTop();
        positions [3] = GetBelow();
        return positions;
    }
}
