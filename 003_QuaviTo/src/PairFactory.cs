/// <summary>
/// Helper pour créer des tuples automatiquement.
/// </summary>
public static class PairFactory
{
    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <returns></returns>
    public static ControlPair<T1, T2> CreatePair<T1, T2>(T1 item1, T2 item2)
    {
        // Type inference lets callers leave out the type arguments; CreatePair("a", "b") gives a
        // ControlPair<string, string>.
        return new ControlPair<T1, T2>(item1, item2);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    /// <typeparam name="T3"></typeparam>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <param name="item3"></param>
    /// <returns></returns>
    public static Triple<T1, T2, T3> CreateTriple<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
    {
        return new Triple<T1, T2, T3>(item1, item2, item3);
    }
}

/// <summary>
/// <para>Tuple est une classe qui permet de stocker 2 valeurs par instance.</para>
/// </summary>
public class ControlPair<T0, T1>
{
    private T1 second;

    private T0 first;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    public ControlPair(T0 item1, T1 item2)
    {
        // The setters do not depend on each other, so the order of these two calls has no effect.
        SetSecond(item2);
        SetFirst(item1);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Only the second item is shown, and a null second item throws a NullReferenceException.
        return GetSecond().ToString();
    }

    /// <summary>
    /// 
    /// </summary>
    public T1 GetSecond()
    {
        return second;
    }

    /// <summary>
    /// 
    /// </summary>
    public void SetSecond(T1 value)
    {
        second = value;
    }

    /// <summary>
    /// 
    /// </summary>
    public T0 GetFirst()
    {
        return first;
    }

    /// <summary>
    /// 
    /// </summary>
    public void SetFirst(T0 value)
    {
        first = value;
    }
}
