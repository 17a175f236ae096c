/*
 * Holds two values of independent types, with getter and setter methods for each; ToString returns
 * the second value's text only, leaving the first value out.
 */
using System.Runtime.Serialization.Json;

public class Pair<T0, T1>
{
    public Pair(T0 value0, T1 value1)
    {
        this.SetSecond(value1); this.SetFirst(value0);
    }
    public override string ToString()
    {
        return this.GetSecond().ToString();
    }
    T1 second;
    public T1 GetSecond()
    {
        return second;
    }

    public void SetSecond(T1 value)
    {
        second = value;
    }
    T0 first;
    public T0 GetFirst()
    {
        return first;
    }

    public void SetFirst(T0 value)
    {
        first = value;
    }
}
