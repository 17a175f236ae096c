// Stand-in for the program's hidden-string decoder StringDecryptor: it decodes nothing and returns
// the token "S" + id (invariant culture), so the code runs on distinct tokens.
using System.Globalization;

internal static class StringDecryptor
{
    public static string Decrypt(int id)
    {
        return "S" + id.ToString(CultureInfo.InvariantCulture);
    }

    public static string aad(int id)
    {
        return Decrypt(id);
    }
}
