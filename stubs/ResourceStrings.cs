// Stand-in for the program's hidden-string decoder ResourceStrings: it decodes nothing and returns
// the token "S" + id (invariant culture), so the code runs on distinct tokens.
using System.Globalization;

internal static class ResourceStrings
{
    public static string Get(int id)
    {
        return "S" + id.ToString(CultureInfo.InvariantCulture);
    }

    public static string bgf(int id)
    {
        return Get(id);
    }
}
