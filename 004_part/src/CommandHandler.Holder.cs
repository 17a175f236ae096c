using System.Xml.Linq;

internal static partial class CommandHandler
{
    private sealed partial class CommandHolder
    {
        /// <summary>
        /// One URL argument: "Name=Value" gives a named Arg, a bare value an Arg with an empty name
        /// (taken by position). The ')' that closes the argument list is dropped.
        /// </summary>
        public XElement ParseArg(string token)
        {
            token = token.TrimEnd(')');
            int i = token.IndexOf('=');
            return new XElement("Arg", new XAttribute("Name", i < 0 ? string.Empty : token.Substring(0, i).Trim()), new XAttribute("Value", token.Substring(i + 1)));
        }
    }
}
