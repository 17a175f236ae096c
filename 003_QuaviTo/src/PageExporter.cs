/*
 * Writes XML pages for ParameterEditor articles into Palette.OutputPath and builds a plain-text
 * validation report over every article in ItemRegistry.Registry. Export creates an ExportBuilder
 * session and hands ExportContext.Run to MainForm's progress runner. BuildArticleXml writes two
 * files per article, a prefixed primary page and a reduced secondary page, and sends kinds above
 * 240 to SaveSpecialPages. BuildDocumentsXml, SaveEncodingInfo and the fixed-page savers also
 * write their output through SaveXml. BuildValidationReport returns report sections joined with
 * Palette.NewLine, or an empty string when validation is not at the full level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

internal static partial class PageExporter
{
    public static void Export()
    {
        // The session must be stored on the context before Run is passed on, because Run reads it
        // through the context field.
        var exportContext = new ExportContext();

        exportContext.context = new ExportBuilder().CreateSession();

        MainForm.Instance.RunWithProgress(exportContext.Run);
    }

    /// <summary>Builds and saves the XML pages for a single article</summary>
    public static XElement BuildArticleXml(ParameterEditor w)
    {
        // Stays null until the secondary pass, so the caller receives the secondary page's
        // element.
        XElement wel = null;

        // Kinds above 240 get no article pages; SaveSpecialPages decides what is written for them,
        // and null is returned.
        if (w.Kind() > 240)
        {
            SaveSpecialPages(w);

            return null;
        }

        // Kind 171 is skipped only when its trimmed title equals the looked-up resource text;
        // nothing is saved and null is returned.
        if (w.Kind() == 171 && w.Title().Trim() == ResourceTextLookup.LookupString(1106210476))
            return null;

        // Two passes: i == 0 is the primary page and i == 1 the secondary page, so exactly two
        // files are written per exported article.
        for (int i = 0; i < 2; i++)
        {
            var mode = new XmlMode();

            mode.isPrimary = i == 0;

            mode.isSecondary = !mode.isPrimary;

            // Passing null to an XElement constructor adds nothing, which is how each pass leaves
            // parts out. The secondary page has no kind attribute, no min-value element, no
            // help-text CDATA and no category CDATA. The items element appears only when items is
            // non-empty. A locked article always gets the attribute element. An unlocked required
            // article gets none. An unlocked, non-required article gets the required flag and
            // children taken from ToXElements or from subItems.
            var xml = new XElement(ResourceTextLookup.LookupString(1106183522),
                new XAttribute(ResourceTextLookup.LookupString(1106182393), ControlHelper.Normalize(w.Unit())),
                mode.isSecondary ? null : new XAttribute(ResourceTextLookup.LookupString(1106210544), ResourceTextLookup.LookupString(1106183465) + w.Kind().ToString(ResourceTextLookup.LookupString(1106210558))),
                mode.isSecondary ? null : new XElement(ResourceTextLookup.LookupString(1106210537), ControlHelper.Normalize(w.MinValue())),
                w.items.Count == 0 ? null : new XElement(ResourceTextLookup.LookupString(1106210331),
                    w.items.Select(m => mode.ToXml(m)).ToArray(),
                    mode.isSecondary || w.items.Count == 0 ? null : new XElement(ResourceTextLookup.LookupString(1106210308), new XCData(w.HelpText() ?? string.Empty))),
                w.IsLocked()
                    ? new XElement(ResourceTextLookup.LookupString(1106210360), new XAttribute(ResourceTextLookup.LookupString(1106194356), w.IsRequired()), new XAttribute(ResourceTextLookup.LookupString(1106210394), w.IsLocked()))
                    : w.IsRequired()
                        ? null
                        : new XElement(ResourceTextLookup.LookupString(1106210360),
                            new XAttribute(ResourceTextLookup.LookupString(1106194356), w.IsRequired()),
                            w.IsSeparatorKind() ? w.ToXElements() : w.subItems.Select(n => mode.ToXml(n)).ToArray(),
                            mode.isSecondary ? null : new XElement(ResourceTextLookup.LookupString(1106210345), new XCData(ControlHelper.Normalize(w.Category())))));

            var fileName = BuildFileName(w);

            // Only the primary file name gets the resource prefix, so both passes write to
            // different files built from the same base name.
            fileName = (mode.isPrimary ? ResourceTextLookup.LookupString(1106210452) : string.Empty) + fileName;

            SaveXml(fileName, xml);

            // The secondary element is kept after it has been saved; the primary element is
            // discarded once written.
            if (!mode.isPrimary)
                wel = xml;
        }

        return wel;
    }

    /// <summary>
    /// Adds the resource prefix only when the string does not already start with it, so applying it
    /// twice gives the same result as once.
    /// </summary>
    private static string EnsurePrefix(string s)
    {
        if (s.StartsWith(ResourceTextLookup.LookupString(1106186959)))
            return s;

        return ResourceTextLookup.LookupString(1106186959) + s;
    }

    /// <summary>Returns xml filename for word</summary>
    public static string BuildFileName(ParameterEditor w)
    {
        // A non-null unit is used as the file name unchanged; only the title fallback is passed
        // through MakeValidFileName.
        if (w.Unit() != null)
            return w.Unit() + ResourceTextLookup.LookupString(1106194910);

        // With no unit, the trimmed title is cleaned by MakeValidFileName and the same extension
        // resource is appended.
        var fileName = MakeValidFileName(w.Title().Trim()) + ResourceTextLookup.LookupString(1106194910);

        return fileName;
    }

    /// <summary>
    /// Runs a regex replacement first and then two plain replacements that remove text; the order
    /// matters because the later Replace calls see the regex output.
    /// </summary>
    private static string MakeValidFileName(string s)
    {
        var makevalidfilename = Regex.Replace(s, ResourceTextLookup.LookupString(1106210379), ResourceTextLookup.LookupString(1106182313));

        makevalidfilename = makevalidfilename.Replace(ResourceTextLookup.LookupString(1106182340), ResourceTextLookup.LookupString(1106182313));

        makevalidfilename = makevalidfilename.Replace(ResourceTextLookup.LookupString(1106193372), string.Empty).Replace(ResourceTextLookup.LookupString(1106193284), string.Empty);

        return makevalidfilename;
    }

    /// <summary>Saves all words in file</summary>
    public static void BuildDocumentsXml(IList<ItemRegistry> list)
    {
        // One child per registry group, built by BuildGroupXml, all saved under a single fixed
        // file name.
        var xml = new XElement(ResourceTextLookup.LookupString(1106210428), list.Select(g => BuildGroupXml(g)));

        SaveXml(ResourceTextLookup.LookupString(1106210415), xml);
    }

    /// <summary>Saves the encoding information file</summary>
    public static void SaveEncodingInfo(long id)
    {
        // Records FiscalPrinter.TextEncoding's code page and name, the given id, and one of two
        // resource texts chosen by whether DefaultFlags equals 12. TextEncoding must be non-null
        // here, unlike in BuildValidationReport, which checks it.
        var xml = new XElement(ResourceTextLookup.LookupString(1106210204), new XElement(ResourceTextLookup.LookupString(1106210232), new XAttribute(ResourceTextLookup.LookupString(1106210217), FiscalPrinter.TextEncoding.CodePage), new XAttribute(ResourceTextLookup.LookupString(1106210262), FiscalPrinter.TextEncoding.EncodingName)), new XElement(ResourceTextLookup.LookupString(1106210251), id), new XElement(ResourceTextLookup.LookupString(1106210277), FiscalPrinter.DefaultFlags == 12 ? ResourceTextLookup.LookupString(1106193340) : ResourceTextLookup.LookupString(1106193316)));

        SaveXml(ResourceTextLookup.LookupString(1106210284), xml);
    }

    /// <summary>
    /// Every output file is written here into Palette.OutputPath, as UTF-8, indented and without an
    /// XML declaration.
    /// </summary>
    private static void SaveXml(string fileName, XElement xml)
    {
        var xmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true, Encoding = Encoding.UTF8 };

        var xmlWriter = XmlWriter.Create(Path.Combine(Palette.OutputPath, fileName), xmlWriterSettings);

        try
        {
            xml.Save(xmlWriter);
        }

        finally
        {
            // Disposing the writer in finally flushes the output and releases the file even when
            // Save throws.
            if (!ReferenceEquals(xmlWriter, null))
                (xmlWriter as IDisposable).Dispose();
        }
    }

    /// <summary>Saves the fixed pages for articles of a special kind</summary>
    public static void SaveSpecialPages(ParameterEditor w)
    {
        // Only kind 241 writes pages here; other kinds above 240 write nothing and their article
        // is still skipped by BuildArticleXml.
        if (w.Kind() == 241)
        {
            var xmlStr = ResourceTextLookup.LookupString(1106210063);

            var xml = XElement.Parse(xmlStr);

            // The same parsed element is written under two file names.
            SaveXml(ResourceTextLookup.LookupString(1106209868), xml);

            SaveXml(ResourceTextLookup.LookupString(1106209894), xml);
        }
    }

    /// <summary>
    /// Parses two fixed XML templates from resources and saves each one under two names, four files
    /// in all.
    /// </summary>
    public static void SaveStaticPages()
    {
        var xmlStr = ResourceTextLookup.LookupString(1106207646);

        var xml = XElement.Parse(xmlStr);

        SaveXml(ResourceTextLookup.LookupString(1106207420), xml);

        SaveXml(ResourceTextLookup.LookupString(1106207443), xml);

        var xmlStr1 = ResourceTextLookup.LookupString(1106207428);

        var xml1 = XElement.Parse(xmlStr1);

        SaveXml(ResourceTextLookup.LookupString(1106206882), xml1);

        SaveXml(ResourceTextLookup.LookupString(1106206934), xml1);
    }

    /// <summary>
    /// Sections are appended in a fixed order: characters found for a non-1251 encoding, duplicate
    /// default-value keys, reserved words in use, option values shared between articles, and
    /// near-matching values with a shared description. Each section ends with the same separator
    /// line.
    /// </summary>
    internal static string BuildValidationReport()
    {
        if (MainForm.Instance.ValidationLevel != ValidationLevel.Full)
            return string.Empty;

        var b = string.Empty;

        var wrds = ItemRegistry.Registry.SelectMany(m => m.Items).ToList();

        // The character listing runs only when an encoding is set and its code page is not 1251,
        // and only if the parser returns a non-null set.
        if (FiscalPrinter.TextEncoding != null && FiscalPrinter.TextEncoding.CodePage != 1251)
        {
            var s = MainForm.Instance.documentParser.ExtractUniqueChars();

            if (s != null)
            {
                b = b + ResourceTextLookup.LookupString(1106206920) + Palette.NewLine + string.Join(Palette.NewLine, s.Select(m => m.ToString()).ToArray());

                b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;
            }
        }

        try
        {
            // Articles with a null DefaultValue are ignored; the rest are grouped by
            // GetDefaultValueKey, and only keys shared by two or more articles are reported. Any
            // exception in this section is caught and dropped, so the report continues with the
            // next section.
            foreach (var dups in from wl in wrds where wl.DefaultValue() != null group wl by GetDefaultValueKey(wl) into @group where @group.Count() > 1 select @group)
            {
                var wlssep = from k in dups select k into s select s;

                var firstw = wlssep.First<ParameterEditor>();

                // A group is skipped whole when its first article's kind is above 240, even if
                // later members have lower kinds.
                if (firstw.Kind() > 240)
                    continue;

                b = b + ResourceTextLookup.LookupString(1106206727) + dups.Key + ResourceTextLookup.LookupString(1106206761) + Palette.NewLine;

                b = b + string.Join(ResourceTextLookup.LookupString(1106206803), wlssep.Select(s => s.Title()).ToArray<string>()) + Palette.NewLine;

                b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;
            }
        }

        catch
        {
        }

        // Four resource strings are concatenated and then split on commas with empty entries
        // removed, so the word list is treated as one comma-separated text.
        var reservedWords = ResourceTextLookup.LookupString(1106206810) + ResourceTextLookup.LookupString(1106208342) + ResourceTextLookup.LookupString(1106208234) + ResourceTextLookup.LookupString(1106213809);

        var wordsstring = (from w in reservedWords.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) select w).Distinct<string>();

        var orderbystring = from wl in wrds select wl.DefaultValue();

        var groupbystring = from wl in wrds from gr in wl.items select gr.GetTag();

        var moptionstring = from wl in wrds from gr in wl.items from p in gr.Options select p.GetFirst();

        var tagstring = from wl in wrds from gr in wl.subItems select gr.GetSourceText();

        var pairstring = from wl in wrds from gr in wl.subItems from p in gr.Options select p.GetFirst();

        // Collects item tags, item option firsts, subitem source texts, subitem option firsts and
        // default values; Union removes repeats before the intersection.
        var allstring = groupbystring.Union(moptionstring).Union(tagstring).Union(pairstring).Union(orderbystring);

        // Only reserved words that actually occur among those strings are listed.
        var wordsbyAstring = allstring.Intersect(wordsstring);

        if (wordsbyAstring.Count() > 0)
        {
            b = b + ResourceTextLookup.LookupString(1106213792) + Palette.NewLine + string.Join(Palette.NewLine, wordsbyAstring.ToArray<string>());

            b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;
        }

        try
        {
            // Both sequences are lazy, so each enumeration below calls ToRecord again for the
            // matching items and subitems.
            var expressions = wrds.SelectMany(wl => GetOptionRecords(wl));

            var columnCounts = wrds.SelectMany(wl => GetEntryRecords(wl));

            var union = expressions.Union(columnCounts);

            // Records are grouped by exact value, and only values held by two or more records are
            // examined.
            foreach (var fromIndex in from expression in union group expression by expression.value into @group where @group.Count() > 1 select @group)
            {
                var li = new EntryGroup { entries = fromIndex.Select(cl => cl).ToArray() };

                // When every record passes HasSameKind, a block is written only if at least one
                // record fails IsCovered. When kinds differ, the block is always written with two
                // header lines.
                var expressionsAreEqual = li.entries.All(cl => li.HasSameKind(cl));

                if (expressionsAreEqual)
                {
                    var any = li.entries.All(cl => li.IsCovered(cl));

                    if (!any)
                    {
                        b = b + ResourceTextLookup.LookupString(1106213832) + Palette.NewLine + Palette.NewLine;

                        for (var i = 0; i < li.entries.Count(); i++)
                        {
                            b = b + ResourceTextLookup.LookupString(1106213640) + li.entries[i].article.Title() + Palette.NewLine;

                            b = b + li.entries[i].label.ToUpper() + ResourceTextLookup.LookupString(1106213684) + li.entries[i].value + Palette.NewLine;

                            b = b + ResourceTextLookup.LookupString(1106213667) + li.entries[i].kind + Palette.NewLine;

                            b = b + ResourceTextLookup.LookupString(1106213716) + li.entries[i].description + Palette.NewLine;

                            b += Palette.NewLine;
                        }

                        b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;
                    }
                }

                else
                {
                    b = b + ResourceTextLookup.LookupString(1106213698) + Palette.NewLine;

                    b = b + ResourceTextLookup.LookupString(1106213527) + Palette.NewLine + Palette.NewLine;

                    for (var i = 0; i < li.entries.Count(); i++)
                    {
                        b = b + ResourceTextLookup.LookupString(1106213640) + li.entries[i].article.Title() + Palette.NewLine;

                        b = b + li.entries[i].label.ToUpper() + ResourceTextLookup.LookupString(1106213684) + li.entries[i].value + Palette.NewLine;

                        b = b + ResourceTextLookup.LookupString(1106213667) + li.entries[i].kind + Palette.NewLine;

                        b = b + ResourceTextLookup.LookupString(1106213716) + li.entries[i].description + Palette.NewLine;

                        b += Palette.NewLine;
                    }

                    b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;
                }
            }

            // A second pass groups the same records by description, comparing only records that
            // share a description.
            var groupByExprs = from expression in expressions.Union(columnCounts) group expression by expression.description into @group where @group.Count() > 1 select @group;

            foreach (var l2 in groupByExprs)
            {
                var cls2 = l2.Select(cl => cl).ToArray();

                // normalizedValue is the value split on a resource regex and rejoined with a
                // resource separator; it is set only here and feeds the edit-distance score.
                foreach (var exp2 in cls2)
                    exp2.normalizedValue = string.Join(ResourceTextLookup.LookupString(1106193324), Regex.Split(exp2.value, ResourceTextLookup.LookupString(1106213589)));

                // Every unordered pair of the group is compared, so a group of 4 records gives 6
                // pairs.
                var clsPairs = ControlHelper.Combinations(cls2, 2);

                foreach (var pair in clsPairs)
                {
                    var l1 = pair.ElementAt<EntryRecord>(0);

                    var l3 = pair.ElementAt<EntryRecord>(1);

                    // Pairs with identical raw values are not scored.
                    if (l1.value == l3.value)
                        continue;

                    // The score is truncated to int before the threshold test, so a score of 76.9
                    // becomes 76 and is not reported. lx and ldistx are also printed as truncated
                    // integers.
                    var levdist = (int)EditDistance.ComputeWordMatchScore(pair.ElementAt(0).normalizedValue, pair.ElementAt(1).normalizedValue, out double lx, out double ldistx);

                    if (l1.kind == l3.kind)
                    {
                        var s = l1.kind;

                        // When both kinds are equal and the kind has more than two comma-separated
                        // parts, for example "a,b,c" giving 3, the pair is reported and the score
                        // test is skipped by continue.
                        if (s.Split(new[] { ',' }).Count() > 2)
                        {
                            b += ResourceTextLookup.LookupString(1106213579);

                            b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106213406);

                            b = b + Palette.NewLine + Palette.NewLine;

                            for (var i = 0; i < 2; i++)
                            {
                                b = b + ResourceTextLookup.LookupString(1106213640) + pair.ElementAt(i).article.Title() + Palette.NewLine;

                                b = b + pair.ElementAt(i).label.ToUpper() + ResourceTextLookup.LookupString(1106213684) + pair.ElementAt(i).value + Palette.NewLine;

                                b = b + ResourceTextLookup.LookupString(1106213667) + pair.ElementAt(i).kind + Palette.NewLine;

                                b = b + ResourceTextLookup.LookupString(1106213716) + pair.ElementAt(i).description + Palette.NewLine;

                                b += Palette.NewLine;
                            }

                            b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;

                            continue;
                        }
                    }

                    // Otherwise a pair is reported only when its truncated score exceeds 76.
                    if (levdist > 76)
                    {
                        b += ResourceTextLookup.LookupString(1106213412);

                        b = b + ResourceTextLookup.LookupString(1106213494) + levdist + ResourceTextLookup.LookupString(1106213483) + (int)lx + ResourceTextLookup.LookupString(1106213272) + (int)ldistx + ResourceTextLookup.LookupString(1106193155);

                        b = b + Palette.NewLine + Palette.NewLine;

                        for (var i = 0; i < 2; i++)
                        {
                            b = b + ResourceTextLookup.LookupString(1106213640) + pair.ElementAt(i).article.Title() + Palette.NewLine;

                            b = b + pair.ElementAt(i).label.ToUpper() + ResourceTextLookup.LookupString(1106213684) + pair.ElementAt(i).value + Palette.NewLine;

                            b = b + ResourceTextLookup.LookupString(1106213667) + pair.ElementAt(i).kind + Palette.NewLine;

                            b = b + ResourceTextLookup.LookupString(1106213716) + pair.ElementAt(i).description + Palette.NewLine;

                            b += Palette.NewLine;
                        }

                        b = b + Palette.NewLine + ResourceTextLookup.LookupString(1106206742) + Palette.NewLine + Palette.NewLine;
                    }
                }
            }
        }

        catch (Exception)
        {
            // Breaks into an attached debugger, then rethrows with the original stack, so failures
            // in these two sections reach the caller instead of being dropped.
            if (Debugger.IsAttached)
                Debugger.Break();

            throw;
        }

        return b;
    }

    /// <summary>
    /// Builds one group element with the normalized name and title, plus one child per item whose
    /// title does not contain the resource marker; each child points at the file name BuildFileName
    /// gives that item.
    /// </summary>
    private static XElement BuildGroupXml(ItemRegistry l)
    {
        var word = new XElement(ResourceTextLookup.LookupString(1106213255), new XAttribute(ResourceTextLookup.LookupString(1106182393), ControlHelper.Normalize(l.Name())), new XElement(ResourceTextLookup.LookupString(1106213300), ControlHelper.Normalize(l.Title())), (from wl in l.Items where !wl.Title().Contains(ResourceTextLookup.LookupString(1106194901)) select new XElement(ResourceTextLookup.LookupString(1106183522), new XAttribute(ResourceTextLookup.LookupString(1106213286), BuildFileName(wl)))).ToArray());

        return word;
    }

    private static string GetDefaultValueKey(ParameterEditor w)
    {
        // Without the separator the whole default value is the key. Otherwise the key comes from
        // ControlHelper.Between with no start marker and the separator as end marker.
        if (!w.DefaultValue().Contains(ResourceTextLookup.LookupString(1106193171)))
            return w.DefaultValue();

        return ControlHelper.Between(w.DefaultValue(), null, ResourceTextLookup.LookupString(1106193171));
    }

    private static IEnumerable<EntryRecord> GetOptionRecords(ParameterEditor w)
    {
        var scope = new OptionScope { article = w };

        // Keeps only items whose GetKind is ValueFormat.Option and turns each into a record
        // through the scope, which carries the owning article.
        return scope.article.items.Where(m => m.GetKind() == ValueFormat.Option).Select(m => scope.ToRecord(m));
    }

    private static IEnumerable<EntryRecord> GetEntryRecords(ParameterEditor w)
    {
        var scope = new EntryScope { article = w };

        // The subitem counterpart of GetOptionRecords, keeping subitems whose parameter kind is
        // LegacyValueFormat.Option.
        return scope.article.subItems.Where(e => e.GetParameterKind() == LegacyValueFormat.Option).Select(e => scope.ToRecord(e));
    }

    private sealed partial class XmlMode
    {
        /// <summary>
        /// Exactly one of the two flags is true; BuildArticleXml sets both from the loop index and
        /// the ToXml calls run with them.
        /// </summary>
        public bool isPrimary;

        public bool isSecondary;
    }

    private sealed partial class OptionScope
    {
        public ParameterEditor article;
    }

    private sealed partial class EntryScope
    {
        public ParameterEditor article;
    }

    private sealed partial class ExportContext
    {
        /// <summary>
        /// Set by Export before Run is handed to the progress runner.
        /// </summary>
        public ExportBuilder.ExportSession context;

        /// <summary>
        /// Capture and scope objects chain back to their owning ExportContext, sharing its session
        /// across directory and file work.
        /// </summary>
        internal sealed class DirectoryCapture
        {
            public ExportContext owner;

            public string path;
        }

        internal sealed class DirectoryScope
        {
            public DirectoryCapture capture;

            public ExportContext owner;

            public DirectoryInfo directory;
        }

        internal sealed class FileScope
        {
            public DirectoryScope directoryScope;

            public DirectoryCapture capture;

            public ExportContext owner;

            public FileInfo file;
        }
    }

    private sealed partial class EntryGroup
    {
        /// <summary>
        /// Filled from one value group; HasSameKind and IsCovered judge each record against this
        /// group.
        /// </summary>
        public EntryRecord[] entries;
    }

    /// <summary>
    /// One option value taken from an article's items or subitems, with the text the report prints
    /// for it.
    /// </summary>
    private sealed class EntryRecord
    {
        public ParameterEditor article;

        public string value;

        public string description;

        public string kind;

        /// <summary>
        /// Starts empty rather than null, because the report calls ToUpper on it for every printed
        /// record.
        /// </summary>
        public string label = string.Empty;

        /// <summary>
        /// Stays empty unless the description-pair pass sets it.
        /// </summary>
        public string normalizedValue = string.Empty;
    }
}
