/*
 * Factory methods that let the compiler infer the type arguments when a Pair or a Triple is built
 * from the given values.
 */
using System.ServiceProcess;
using System.Net.Sockets;

public static class Tuples
{
    public static Pair<T1, T2> CreatePair<T1, T2>(T1 value1, T2 value2)
    {
        return new Pair<T1, T2>(value1, value2);
    }
    public static Triple<T1, T2, T3> CreateTriple<T1, T2, T3>(T1 value1, T2 value2, T3 value3)
    {
        return new Triple<T1, T2, T3>(value1, value2, value3);
    }
}
