/*
 * Runs a 4x4 sliding puzzle on cloned sprites, where each occupied cell holds one of three signs
 * and a swipe packs every row or column toward one side. While packing, the cell nearer that side
 * removes the next occupied cell behind it when its sign beats that cell's. Awake builds the grid
 * and ResetGame fills it, while OnPressed and OnReleased turn a drag into one of four moves. A
 * move that shifts any cell spawns one new cell; a swipe that shifts nothing wins once exactly one
 * cell is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;
public class Test : MonoBehaviour
{
    private void Awake()
    {
        // The template serves as the clone source here and stays hidden; every cell is a copy.
        this.m_template.enabled = false;
        for (int i = 0; i < 16; i++)
        {
            // Index i maps row by row: i = 6 gives x = 2, y = 1.
            int x = i % 4;
            int y = i / 4;
            UISprite unit = UnityEngine.Object.Instantiate<UISprite>(this.m_template);
            unit.transform.parent = this.m_template.transform.parent;
            unit.transform.localScale = Vector3.one;
            unit.transform.localPosition = Vector3.zero;
            // A disabled sprite marks an empty cell throughout the class; ResetGame then turns
            // every cell on.
            unit.enabled = false;
            this.m_units.Add(new GridPos(x, y), unit);
        }
        this.ResetGame();
    }

    /// <summary>
    /// Refills all 16 cells with random signs and clears the win flag, so it also restarts after a
    /// win.
    /// </summary>
    public void ResetGame()
    {
        foreach (GridPos gridPos in this.m_units.Keys)
        {
            // Random.Range with ints excludes the upper bound, so signs are 0, 1 or 2. The sign is
            // kept as text in the sprite name and read back with int.Parse by the move methods.
            int sign = UnityEngine.Random.Range(0, 3);
            this.m_units[gridPos].name = sign.ToString();
            this.m_units[gridPos].spriteName = string.Format("btn_{0}", sign.ToEnum<RPS>().ToString().ToLower());
            // Slot position is x = -380 + X*254, y = 326 - Y*220, so Y = 0 is the top row; cell
            // (2,1) sits at (128,106).
            this.m_units[gridPos].transform.localPosition = new Vector3(-380 + gridPos.X * 254, 326 - gridPos.Y * 220);
            this.m_units[gridPos].enabled = true;
        }
        this.m_label.text = "Clear the board with only one element left to win!";
        this.m_gameWin = false;
    }

    public void OnPressed()
    {
        if (this.m_gameWin)
        {
            return;
        }
        // Only records where the drag began; OnReleased measures from it.
        this.m_startPos = Input.mousePosition;
    }

    public void OnReleased()
    {
        if (this.m_gameWin)
        {
            return;
        }
        Vector3 endPos = Input.mousePosition;
        float deltaX = endPos.x - this.m_startPos.x;
        float deltaY = endPos.y - this.m_startPos.y;
        // Horizontal is tested first, so a diagonal drag past 100 pixels on both axes counts as
        // left or right; drags under 100 pixels on both axes do nothing. Input.mousePosition grows
        // upward, so a positive deltaY is an upward drag, which packs toward Y = 0.
        if (deltaX <= -100f)
        {
            this.TryMoveXDirection(true);
        }
        else if (deltaX >= 100f)
        {
            this.TryMoveXDirection(false);
        }
        else if (deltaY >= 100f)
        {
            this.TryMoveYDirection(true);
        }
        else if (deltaY <= -100f)
        {
            this.TryMoveYDirection(false);
        }
    }

    private void TryMoveYDirection(bool up)
    {
        // Packs each column toward Y = 0 when up is true, or toward Y = 3 otherwise, in two passes
        // per column: a merge pass that disables beaten cells, then a compaction pass that slides
        // survivors into consecutive slots.
        bool moved = false;
        for (int i = 0; i < 4; i++)
        {
            if (up)
            {
                // Rows of cells that won a merge in this column, used later to pulse them.
                List<int> merged = new List<int>();
                for (int j = 0; j < 3; j++)
                {
                    GridPos pos = new GridPos(i, j);
                    GridPos top = new GridPos(i, j + 1);
                    if (this.m_units[pos].enabled)
                    {
                        // Skips empty cells; j advances in step so that, when no merge follows,
                        // the loop's own j++ makes the found neighbour the next pos.
                        while (top.Y < 4 && !this.m_units[top].enabled)
                        {
                            top = top.GetTop(1);
                            j++;
                        }
                        if (top.Y < 4)
                        {
                            int sign = int.Parse(this.m_units[pos].name);
                            int topSign = int.Parse(this.m_units[top].name);
                            // The leading cell wins when its sign is one above the other's modulo
                            // 3: 1 beats 0, 2 beats 1 and 0 beats 2, since (0 - 2 + 3) % 3 = 1.
                            // Only the leading cell can win; if the trailing one would beat it,
                            // both stay.
                            if ((sign - topSign + 3) % 3 == 1)
                            {
                                this.m_units[top].enabled = false;
                                // Steps j past the removed cell, so the winner is not compared
                                // again and the next pos is the cell after the removed one.
                                j++;
                                merged.Add(pos.Y);
                            }
                        }
                    }
                }
                // Each occupied cell goes to the next free slot from the top: occupied rows 1 and
                // 3 end at rows 0 and 1.
                int targetY = 0;
                for (int k = 0; k < 4; k++)
                {
                    GridPos unitPos = new GridPos(i, k);
                    if (this.m_units[unitPos].enabled)
                    {
                        // Remove returns true once per recorded row, so only winners pulse.
                        bool highlight = merged.Remove(k);
                        Vector3 endPosition = new Vector3(-380 + i * 254, 326 - targetY * 220);
                        // moved tracks position changes only; a swipe whose merges leave every
                        // survivor in place counts as no move.
                        if (k != targetY)
                        {
                            moved = true;
                        }
                        // Started for every occupied cell, including ones that stay put, so
                        // winners still get their pulse.
                        this.StartTask(this.MoveCoroutine(unitPos, new GridPos(i, targetY), endPosition, highlight));
                        targetY++;
                    }
                }
            }
            else
            {
                List<int> merged = new List<int>();
                // Mirror of the upward branch: scans from Y = 3 down to Y = 1, the lower cell
                // leads, and survivors pack from Y = 3 upward.
                for (int j = 3; j > 0; j--)
                {
                    GridPos pos = new GridPos(i, j);
                    GridPos bottom = new GridPos(i, j - 1);
                    if (this.m_units[pos].enabled)
                    {
                        while (bottom.Y >= 0 && !this.m_units[bottom].enabled)
                        {
                            bottom = bottom.GetBelow(1);
                            j--;
                        }
                        if (bottom.Y >= 0)
                        {
                            int sign = int.Parse(this.m_units[pos].name);
                            int bottomSign = int.Parse(this.m_units[bottom].name);
                            if ((sign - bottomSign + 3) % 3 == 1)
                            {
                                this.m_units[bottom].enabled = false;
                                j--;
                                merged.Add(pos.Y);
                            }
                        }
                    }
                }
                int targetY = 3;
                for (int k = 3; k >= 0; k--)
                {
                    GridPos unitPos = new GridPos(i, k);
                    if (this.m_units[unitPos].enabled)
                    {
                        bool highlight = merged.Remove(k);
                        Vector3 endPosition = new Vector3(-380 + i * 254, 326 - targetY * 220);
                        if (k != targetY)
                        {
                            moved = true;
                        }
                        this.StartTask(this.MoveCoroutine(unitPos, new GridPos(i, targetY), endPosition, highlight));
                        targetY--;
                    }
                }
            }
        }
        // A new cell spawns only after a shift, and the win check runs only when nothing shifted,
        // so a shifting swipe that leaves one cell spawns another instead of winning.
        if (moved)
        {
            this.StartTask(this.GenerateCoroutine());
        }
        else if (this.GameWin())
        {
            this.m_gameWin = true;
            this.m_label.text = "YOU WIN!";
        }
    }

    private void TryMoveXDirection(bool left)
    {
        // Same two-pass scheme as TryMoveYDirection over rows: left packs toward X = 0, otherwise
        // toward X = 3.
        bool moved = false;
        for (int i = 0; i < 4; i++)
        {
            if (left)
            {
                List<int> merged = new List<int>();
                for (int j = 0; j < 3; j++)
                {
                    GridPos pos = new GridPos(j, i);
                    GridPos right = new GridPos(j + 1, i);
                    if (this.m_units[pos].enabled)
                    {
                        while (right.X < 4 && !this.m_units[right].enabled)
                        {
                            right = right.GetRight(1);
                            j++;
                        }
                        if (right.X < 4)
                        {
                            int sign = int.Parse(this.m_units[pos].name);
                            int rightSign = int.Parse(this.m_units[right].name);
                            // Same cyclic rule: the cell nearer X = 0 removes the one after it.
                            if ((sign - rightSign + 3) % 3 == 1)
                            {
                                this.m_units[right].enabled = false;
                                j++;
                                merged.Add(pos.X);
                            }
                        }
                    }
                }
                int targetX = 0;
                for (int k = 0; k < 4; k++)
                {
                    GridPos unitPos = new GridPos(k, i);
                    if (this.m_units[unitPos].enabled)
                    {
                        bool highlight = merged.Remove(k);
                        // Row i fixes the y slot; only x changes as survivors pack.
                        Vector3 endPosition = new Vector3(-380 + targetX * 254, 326 - i * 220);
                        if (k != targetX)
                        {
                            moved = true;
                        }
                        this.StartTask(this.MoveCoroutine(unitPos, new GridPos(targetX, i), endPosition, highlight));
                        targetX++;
                    }
                }
            }
            else
            {
                List<int> merged = new List<int>();
                // Mirror of the left branch, scanning from X = 3 so the rightmost cell leads.
                for (int j = 3; j > 0; j--)
                {
                    GridPos pos = new GridPos(j, i);
                    GridPos leftPos = new GridPos(j - 1, i);
                    if (this.m_units[pos].enabled)
                    {
                        while (leftPos.X >= 0 && !this.m_units[leftPos].enabled)
                        {
                            leftPos = leftPos.GetLeft(1);
                            j--;
                        }
                        if (leftPos.X >= 0)
                        {
                            int sign = int.Parse(this.m_units[pos].name);
                            int leftSign = int.Parse(this.m_units[leftPos].name);
                            if ((sign - leftSign + 3) % 3 == 1)
                            {
                                this.m_units[leftPos].enabled = false;
                                j--;
                                merged.Add(pos.X);
                            }
                        }
                    }
                }
                int targetX = 3;
                for (int k = 3; k >= 0; k--)
                {
                    GridPos unitPos = new GridPos(k, i);
                    if (this.m_units[unitPos].enabled)
                    {
                        bool highlight = merged.Remove(k);
                        Vector3 endPosition = new Vector3(-380 + targetX * 254, 326 - i * 220);
                        if (k != targetX)
                        {
                            moved = true;
                        }
                        this.StartTask(this.MoveCoroutine(unitPos, new GridPos(targetX, i), endPosition, highlight));
                        targetX--;
                    }
                }
            }
        }
        if (moved)
        {
            this.StartTask(this.GenerateCoroutine());
        }
        else if (this.GameWin())
        {
            this.m_gameWin = true;
            this.m_label.text = "YOU WIN!";
        }
    }

    /// <summary>
    /// Cells never change their sprite object: the move copies the sign and sprite into the
    /// destination sprite, places it at the source's current spot and tweens it to its slot over
    /// 0.1 seconds, while the source is switched off. A highlighted winner then pulses for 0.1
    /// seconds.
    /// </summary>
    private IEnumerator MoveCoroutine(GridPos pos, GridPos endPos, Vector3 endPosition, bool highlight)
    {
        // A cell that stays in place skips the slide but may still pulse.
        if (!pos.Equals(endPos))
        {
            this.m_units[endPos].name = this.m_units[pos].name;
            this.m_units[endPos].spriteName = this.m_units[pos].spriteName;
            this.m_units[endPos].enabled = true;
            this.m_units[endPos].transform.localPosition = this.m_units[pos].transform.localPosition;
            this.m_units[pos].enabled = false;
            TweenPosition.Begin(this.m_units[endPos].gameObject, 0.1f, endPosition);
            yield return new WaitForSeconds(0.1f);
        }
        if (highlight)
        {
            this.m_units[endPos].GetComponent<PulseWidget>().Begin();
            yield return new WaitForSeconds(0.1f);
            this.m_units[endPos].GetComponent<PulseWidget>().Reset();
        }
        yield break;
    }

    private IEnumerator GenerateCoroutine()
    {
        // The 0.2 second wait spans a slide plus a pulse, each 0.1 seconds, before the new cell
        // appears.
        yield return new WaitForSeconds(0.2f);
        List<GridPos> emptyPositions = new List<GridPos>();
        foreach (GridPos gridPos in this.m_units.Keys)
        {
            if (!this.m_units[gridPos].enabled)
            {
                emptyPositions.Add(gridPos);
            }
        }
        // Picks one empty cell at random and gives it a random sign; with no empty cell nothing
        // spawns.
        if (emptyPositions.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, emptyPositions.Count);
            int sign = UnityEngine.Random.Range(0, 3);
            this.m_units[emptyPositions[index]].name = sign.ToString();
            this.m_units[emptyPositions[index]].spriteName = string.Format("btn_{0}", sign.ToEnum<RPS>().ToString().ToLower());
            this.m_units[emptyPositions[index]].transform.localPosition = new Vector3(-380 + emptyPositions[index].X * 254, 326 - emptyPositions[index].Y * 220);
            this.m_units[emptyPositions[index]].enabled = true;
        }
        yield break;
    }

    private bool GameWin()
    {
        // Exactly one occupied cell counts as a win; an empty board does not.
        int count = 0;
        foreach (GridPos gridPos in this.m_units.Keys)
        {
            if (this.m_units[gridPos].enabled)
            {
                count++;
            }
        }
        return count == 1;
    }

    [SerializeField]
    private UISprite m_template;

    [SerializeField]
    private UILabel m_label;

    private Vector3 m_startPos;

    /// <summary>
    /// Set on a win; blocks both input handlers until ResetGame clears it.
    /// </summary>
    private bool m_gameWin;

    /// <summary>
    /// Holds the 16 cells keyed by grid position; enabled means occupied, and the name holds the
    /// sign digit.
    /// </summary>
    private Dictionary<GridPos, UISprite> m_units = new Dictionary<GridPos, UISprite>();
}
