using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal static partial class PageExporter
{
    private sealed partial class XmlMode
    {
        /// <summary>Argument element; the secondary page leaves out the description.</summary>
        public XElement ToXml(UsageParser m)
        {
            return new XElement("Arg", new XAttribute("Name", ControlHelper.Normalize(m.GetTag())),
                new XAttribute("PassedValuesFormat", m.GetKind() == ValueFormat.OptionHardcoded ? "NA" : m.GetKind().ToString()),
                new XAttribute("Min", m.GetMinimum()), new XAttribute("Max", m.GetMaximum()), new XAttribute("Optional", m.IsOptional()),
                m.GetKind() == ValueFormat.OptionHardcoded ? new XElement("Value", m.GetRemaining()) : null,
                m.Options.Select(o => new XElement("Option", new XAttribute("Value", o.GetFirst()), o.GetSecond())),
                isSecondary ? null : new XElement("Desc", new XCData(ControlHelper.Normalize(m.GetFormat()))));
        }

        /// <summary>Reply-field element; the secondary page leaves out the description.</summary>
        public XElement ToXml(Exporter e)
        {
            return new XElement("RES", new XAttribute("Name", ControlHelper.Normalize(e.GetSourceText())),
                new XAttribute("PassedValuesFormat", e.GetParameterKind() == LegacyValueFormat.OptionHardcoded ? "NA" : e.GetParameterKind().ToString()),
                new XAttribute("Width", e.GetWidth()), new XAttribute("Precision", e.GetPrecision()),
                e.GetParameterKind() == LegacyValueFormat.OptionHardcoded ? new XElement("Value", e.GetParameterName()) : null,
                e.Options.Select(o => new XElement("Option", new XAttribute("Value", o.GetFirst()), o.GetSecond())),
                isSecondary ? null : new XElement("Desc", new XCData(ControlHelper.Normalize(e.GetFormatSpec()))));
        }
    }

    // A record's value is the option labels and its kind the option keys, so the report can tell
    // the same labels under other keys (mixed kinds) from the same list described otherwise.
    private sealed partial class OptionScope
    {
        public EntryRecord ToRecord(UsageParser m)
        {
            return new EntryRecord { article = article, label = m.GetTag(), description = m.GetFormat(), value = string.Join(",", m.Options.Select(o => o.GetSecond())), kind = string.Join(",", m.Options.Select(o => o.GetFirst())) };
        }
    }

    private sealed partial class EntryScope
    {
        public EntryRecord ToRecord(Exporter e)
        {
            return new EntryRecord { article = article, label = e.GetSourceText(), description = e.GetFormatSpec(), value = string.Join(",", e.Options.Select(o => o.GetSecond())), kind = string.Join(",", e.Options.Select(o => o.GetFirst())) };
        }
    }

    private sealed partial class EntryGroup
    {
        public bool HasSameKind(EntryRecord r)
        {
            return r.kind == entries[0].kind;
        }

        /// <summary>A record is covered when the first record of the group already describes it.</summary>
        public bool IsCovered(EntryRecord r)
        {
            return r.description == entries[0].description;
        }
    }

    private sealed partial class ExportContext
    {
        /// <summary>Writes every page, the documents list, the encoding page, the report, then the fixed pages.</summary>
        public void Run()
        {
            var capture = new DirectoryCapture { owner = this, path = Palette.OutputPath };
            var scope = new DirectoryScope { capture = capture, owner = this, directory = Directory.CreateDirectory(capture.path) };

            foreach (var w in ItemRegistry.Registry.SelectMany(g => g.Items).ToList())
                BuildArticleXml(w);

            BuildDocumentsXml(ItemRegistry.Registry);
            SaveEncodingInfo(context.Revision);

            var report = new FileScope { directoryScope = scope, capture = capture, owner = this, file = new FileInfo(Path.Combine(scope.directory.FullName, ExportBuilder.ReportFileName)) };
            File.WriteAllText(report.file.FullName, BuildValidationReport(), Encoding.UTF8);

            SaveStaticPages();
        }
    }
}

/// <summary>Takes what an export needs from the loaded document before the export starts.</summary>
internal sealed class ExportBuilder
{
    internal const string ReportFileName = "validation.txt";

    internal ExportSession CreateSession()
    {
        return new ExportSession { Revision = DocumentParser.ParseRevision(out _) };
    }

    internal sealed class ExportSession
    {
        /// <summary>Revision stamp from the loaded file's name, written into the encoding page.</summary>
        public long Revision;
    }
}
