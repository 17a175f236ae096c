/// <summary>
/// <para>Tuple est une classe qui permet de stocker 3 valeurs par instance.</para>
/// </summary>
public sealed class Triple<T0, T1, T2> : ControlPair<T0, T1>
{
    private T2 third;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <param name="item3"></param>
    public Triple(T0 item1, T1 item2, T2 item3)
        : base(item1, item2)
    {
        // The base constructor has already set the first two items. ToString is inherited, so a
        // Triple shows only its second item.
        SetThird(item3);
    }

    /// <summary>
    /// 
    /// </summary>
    public T2 GetThird()
    {
        return third;
    }

    /// <summary>
    /// 
    /// </summary>
    public void SetThird(T2 value)
    {
        third = value;
    }
}
