// Small value pairs and quadruples of the game's tables (GameStatus, Minions).
public class Tuple<T1, T2>
{
    /// <summary>
    /// Public, mutable fields; a new instance leaves them at their type defaults until Of sets
    /// them.
    /// </summary>
    public T1 _1;
    public T2 _2;

    /// <summary>
    /// Builds a pair with the parameterless constructor, then sets _1 and _2 in argument order.
    /// </summary>
    public static Tuple<T1, T2> Of(T1 first, T2 second)
    {
        Tuple<T1, T2> tuple = new Tuple<T1, T2>();
        tuple._1 = first;
        tuple._2 = second;
        return tuple;
    }
}

/// <summary>
/// The same scheme with four fields: Of(a, b, c, d) sets _1 to _4 in order.
/// </summary>
public class Tuple<T1, T2, T3, T4>
{
    public T1 _1;
    public T2 _2;
    public T3 _3;
    public T4 _4;

    public static Tuple<T1, T2, T3, T4> Of(T1 first, T2 second, T3 third, T4 fourth)
    {
        Tuple<T1, T2, T3, T4> tuple = new Tuple<T1, T2, T3, T4>();
        tuple._1 = first;
        tuple._2 = second;
        tuple._3 = third;
        tuple._4 = fourth;
        return tuple;
    }
}
