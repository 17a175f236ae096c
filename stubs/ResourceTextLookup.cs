// Stand-in for the program's hidden-string decoder ResourceTextLookup: it decodes nothing and returns
// the token "S" + id (invariant culture), so the code runs on distinct tokens.
using System.Globalization;

internal static class ResourceTextLookup
{
    public static string LookupString(int id)
    {
        return "S" + id.ToString(CultureInfo.InvariantCulture);
    }

    public static string Resolve(int id)
    {
        return LookupString(id);
    }
}
