using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// The server's command definitions. A POSTed version element (its name is the token S456134195)
/// names the set and carries one definition per command; CommandHandler lists them (/Commands):
///   &lt;Command Name="Receipt.Open" Code="4F" [Answer="0"] [Raw="Write|Read"] [Long="1"] [Query="1"] [Simulated="1"]&gt;
///     &lt;Operation&gt;what it does&lt;/Operation&gt;
///     &lt;Arg Name="Number" PassedValuesFormat="int"&gt;&lt;Value&gt;1..9999&lt;/Value&gt;&lt;/Arg&gt;
///     &lt;RES Name="Receipts" PassedValuesFormat="int"/&gt;
///   &lt;/Command&gt;
/// A request names a command and gives Arg elements (Name, Value; by name, or unnamed in order):
/// Headers holds each defined arg with its value.
/// The printer gets the code character (hex Code) and the values of the defined args joined by ';';
/// its answer's ';' fields come back as &lt;RES Name Value/&gt; in the order of the RES definitions.
/// A raw write sends its one argument as bytes (base64, or text after the prefix "raw:"); a raw
/// read takes its start character and size from the args named S456132917 and S456132923.
/// </summary>
internal sealed class Command
{
    internal static Dictionary<string, Command> Definitions = new Dictionary<string, Command>();
    private const string RawPrefix = "raw:";
    private readonly XElement definition;
    internal readonly List<Arg> Headers = new List<Arg>();

    private Command(XElement definition)
    {
        this.definition = definition;
    }

    internal static void ApplyVersion(XElement version)
    {
        Definitions = version.Elements("Command").Select(item => new Command(item)).ToDictionary(item => item.GetName());
        ConfigPaths.DefaultVersion = SocketHelper.readXAttribute(version, "Name") ?? ConfigPaths.DefaultVersion;
    }

    /// <summary>A command that no loaded definition names is an invalid instruction.</summary>
    internal static Command Parse(XElement request)
    {
        Command definition;
        string name = SocketHelper.readXAttribute(request, "Name") ?? string.Empty;
        if (!Definitions.TryGetValue(name, out definition))
            throw new ProtocolException(ErrorCode2.ServInvalidInstruction, name);
        Command command = new Command(definition.definition);
        List<Arg> given = request.Descendants("Arg").Select(item => new Arg(SocketHelper.readXAttribute(item, "Name") ?? string.Empty, SocketHelper.readXElement(item, "Value"))).ToList();
        command.Headers.AddRange(command.definition.Elements("Arg").Select((item, i) =>
        {
            string argName = SocketHelper.readXAttribute(item, "Name");
            Arg arg = given.FirstOrDefault(g => g.GetName() == argName) ?? (i < given.Count && given[i].GetName().Length == 0 ? given[i] : null);
            return new Arg(argName, arg == null ? string.Empty : arg.GetValue());
        }));
        return command;
    }

    internal static int StripRawPrefix(ref string data)
    {
        if (!data.StartsWith(RawPrefix, StringComparison.Ordinal))
            return 0;
        data = data.Substring(RawPrefix.Length);
        return RawPrefix.Length;
    }

    private bool Is(string attribute, string value)
    {
        return SocketHelper.readXAttribute(this.definition, attribute) == value;
    }

    internal string GetName() { return SocketHelper.readXAttribute(this.definition, "Name"); }
    internal int GetCode() { return Convert.ToInt32(SocketHelper.readXAttribute(this.definition, "Code") ?? "0", 16); }
    internal bool IsRawWrite() { return this.Is("Raw", "Write"); }
    internal bool IsRawRead() { return this.Is("Raw", "Read"); }
    internal bool IsWithoutAnswer() { return this.Is("Answer", "0") || this.IsRawWrite(); }
    internal bool IsLongOperation() { return this.Is("Long", "1"); }
    internal bool IsQuery() { return this.Is("Query", "1"); }
    internal bool IsSimulated() { return this.Is("Simulated", "1"); }
    internal string GetDefinitionXml() { return this.definition.ToString(); }

    /// <summary>The URL form: /Name(Arg1,Arg2).</summary>
    internal string GetUrl()
    {
        return "/" + this.GetName() + "(" + string.Join(",", this.definition.Elements("Arg").Select(item => SocketHelper.readXAttribute(item, "Name")).ToArray()) + ")";
    }

    internal string Describe()
    {
        return this.GetName() + "(" + string.Join(",", this.Headers.Select(item => item.GetName() + "=" + item.GetValue()).ToArray()) + ")";
    }

    internal string GetData()
    {
        return (this.GetCode() > 0 ? ((char)this.GetCode()).ToString() : string.Empty) + string.Join(";", this.Headers.Select(item => item.GetValue()).ToArray());
    }

    internal IEnumerable<XElement> BuildAnswer(string answer)
    {
        List<string> names = this.definition.Elements("RES").Select(item => SocketHelper.readXAttribute(item, "Name")).ToList();
        return answer.Split(';').Select((value, i) => new XElement("RES", new XAttribute("Name", i < names.Count ? names[i] : i.ToString(CultureInfo.InvariantCulture)), new XAttribute("Value", value)));
    }

    internal sealed class Arg
    {
        private readonly string name;
        private readonly string value;

        internal Arg(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        internal string GetName() { return this.name; }
        internal string GetValue() { return this.value; }
    }
}
