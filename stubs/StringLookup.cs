// Stand-in for the program's hidden-string decoder StringLookup: it decodes nothing and returns
// the token "S" + id (invariant culture), so the code runs on distinct tokens.
using System.Globalization;

internal static class StringLookup
{
    public static string Get(int id)
    {
        return "S" + id.ToString(CultureInfo.InvariantCulture);
    }
}
