/*
 * Exports every command entry, section list, header and fixed document as XML files in the backup
 * folder, and builds a plain-text report of conflicts across all commands. BuildEntryElement
 * writes each entry twice, a fuller copy under a prefixed name and a reduced copy under the plain
 * name that section files point to through BuildEntryReference. Every file goes through Save, so
 * they all share its writer settings and target folder. BuildConflictReport reads Section.All and
 * adds separate blocks for unencodable characters, duplicate symbols, reserved-word clashes, and
 * option values that clash or look alike.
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

internal static partial class MarkupExporter
{
    /// <summary>
    /// Builds the settings before anything runs, because the context's Run method needs them. It
    /// then hands Run to the host's progress runner.
    /// </summary>
    public static void ExportAll()
    {
        var context = new ExportContext();
        context.Settings = new ConfigBuilder().Build();
        MainForm.Host.RunWithProgress(context.Run);
    }

    /// <summary>
    /// Returns the second-pass element, or null when the entry is skipped or handled as a special
    /// entry. Both passes save a file as a side effect.
    /// </summary>
    public static XElement BuildEntryElement(CommandContext entry)
    {
        XElement result = null;
        // Codes above 240 never produce a normal element. Of those, SaveSpecialEntry writes files
        // only for 241.
        if (entry.Code() > 240)
        {
            SaveSpecialEntry(entry);
            return null;
        }
        if (entry.Code() == 171 && entry.Name().Trim() == ResourceStrings.Get(-408505178))
            return null;
        if (entry.Identifier() != null && entry.Identifier().ToLower().StartsWith(ResourceStrings.Get(-408505206)))
            return null;

        // Pass 0 writes the full element under a prefixed name. Pass 1 leaves out the code
        // attribute, description, remarks and options text, and writes under the plain name. A new
        // PassState per pass lets the ToElement lambdas see that pass's flags.
        for (int pass = 0; pass < 2; pass++)
        {
            var state = new PassState();
            state.IsFirstPass = pass == 0;
            state.IsSecondPass = !state.IsFirstPass;

            // The conditional parts evaluate to null on purpose, because XElement ignores null
            // content and the child is then simply absent. Raw entries always get the field
            // element with both flags. Void, non-raw entries get no field element at all.
            var element = new XElement(ResourceStrings.Get(-408501402),
                new XAttribute(ResourceStrings.Get(-408494231), CollectionHelpers.ToSafeString(entry.Identifier())),
                state.IsSecondPass ? null : new XAttribute(ResourceStrings.Get(-408503429), ResourceStrings.Get(-408494451) + entry.Code().ToString(ResourceStrings.Get(-408503447))),
                state.IsSecondPass ? null : new XElement(ResourceStrings.Get(-408503472), CollectionHelpers.ToSafeString(entry.Description())),
                entry.HelpEntries.Count == 0 ? null : new XElement(ResourceStrings.Get(-408503486),
                    entry.HelpEntries.Select(h => state.ToElement(h)).ToArray(),
                    state.IsSecondPass || entry.HelpEntries.Count == 0 ? null : new XElement(ResourceStrings.Get(-408503473), new XCData(entry.Remarks() ?? string.Empty))),
                entry.IsRaw()
                    ? new XElement(ResourceStrings.Get(-408503517),
                        new XAttribute(ResourceStrings.Get(-408488108), entry.IsVoid()),
                        new XAttribute(ResourceStrings.Get(-408503547), entry.IsRaw()))
                    : entry.IsVoid() ? null : new XElement(ResourceStrings.Get(-408503517),
                        new XAttribute(ResourceStrings.Get(-408488108), entry.IsVoid()),
                        entry.HasCustomParameters() ? entry.CustomParameters() : entry.FieldDefinitions.Select(f => state.ToElement(f)).ToArray(),
                        state.IsSecondPass ? null : new XElement(ResourceStrings.Get(-408503536), new XCData(CollectionHelpers.ToSafeString(entry.OptionsText())))));

            string fileName = FormatEntryText(entry);
            // The prefix only marks the first-pass file. The second pass keeps the plain name that
            // BuildEntryReference also produces, so section files point at the reduced copy.
            fileName = (state.IsFirstPass ? ResourceStrings.Get(-408505106) : string.Empty) + fileName;
            Save(fileName, element);
            // Only the last pass's element is returned. Pass 0's element is used only for its
            // file.
            if (!state.IsFirstPass)
                result = element;
        }
        return result;
    }

    /// <summary>
    /// Adds the prefix once. Text that already starts with it comes back unchanged, so calling this
    /// twice never doubles the prefix.
    /// </summary>
    private static string WithPrefix(string text)
    {
        if (text.StartsWith(ResourceStrings.Get(-408500087)))
            return text;
        return ResourceStrings.Get(-408500087) + text;
    }

    /// <summary>
    /// An entry with an identifier is named by that identifier and gets no sanitizing. Otherwise
    /// the trimmed title goes through ToFileName. Both cases add the same suffix.
    /// </summary>
    public static string FormatEntryText(CommandContext entry)
    {
        if (entry.Identifier() != null)
            return entry.Identifier() + ResourceStrings.Get(-408491714);
        string text = ToFileName(entry.Title().Trim()) + ResourceStrings.Get(-408491714);
        return text;
    }

    /// <summary>
    /// First a regex replacement, then a plain replacement to the same text, then two substrings
    /// are removed. The order matters if one step's output could match a later step.
    /// </summary>
    private static string ToFileName(string value)
    {
        string text = Regex.Replace(value, ResourceStrings.Get(-408503310), ResourceStrings.Get(-408495975));
        text = text.Replace(ResourceStrings.Get(-408494220), ResourceStrings.Get(-408495975));
        text = text.Replace(ResourceStrings.Get(-408489156), string.Empty).Replace(ResourceStrings.Get(-408489116), string.Empty);
        return text;
    }

    /// <summary>
    /// Writes one root that holds an element per section. Each section element lists only
    /// references, not the command bodies.
    /// </summary>
    public static void SaveSections(IList<Section> sections)
    {
        var root = new XElement(ResourceStrings.Get(-408503321), sections.Select(BuildSectionElement));
        Save(ResourceStrings.Get(-408503338), root);
    }

    /// <summary>
    /// Reads DeviceConnection.Encoding directly, so that encoding must already be set when this is
    /// called. The protocol element is the flagged value only when ProtocolVersion equals 12. One
    /// element is always the same constant.
    /// </summary>
    internal static void SaveHeader(int ip, bool isApp)
    {
        var doc = new XElement(ResourceStrings.Get(-408503353),
            new XElement(ResourceStrings.Get(-408503389),
                new XAttribute(ResourceStrings.Get(-408503408), DeviceConnection.Encoding.CodePage),
                new XAttribute(ResourceStrings.Get(-408503423), DeviceConnection.Encoding.EncodingName)),
            new XElement(ResourceStrings.Get(-408503694), ip),
            new XElement(ResourceStrings.Get(-408503700), isApp ? ResourceStrings.Get(-408489124) : ResourceStrings.Get(-408489148)),
            new XElement(ResourceStrings.Get(-408503715), ResourceStrings.Get(-408489148)),
            new XElement(ResourceStrings.Get(-408503758), DeviceConnection.ProtocolVersion == 12 ? ResourceStrings.Get(-408489124) : ResourceStrings.Get(-408489148)));
        Save(ResourceStrings.Get(-408503747), doc);
    }

    /// <summary>
    /// No XML declaration, indented UTF-8. XmlWriter.Create with a file path creates the file or
    /// replaces an existing one in AppEnvironment.BackupDirectory.
    /// </summary>
    private static void Save(string path, XElement data)
    {
        var xws = new XmlWriterSettings
        {
            OmitXmlDeclaration = true,
            Indent = true,
            Encoding = Encoding.UTF8
        };
        using (var xw = XmlWriter.Create(Path.Combine(AppEnvironment.BackupDirectory, path), xws))
            data.Save(xw);
    }

    /// <summary>
    /// Parses fixed markup from the resources and saves the same document under two names. Any
    /// other code is ignored here.
    /// </summary>
    public static void SaveSpecialEntry(CommandContext entry)
    {
        if (entry.Code() == 241)
        {
            string text = ResourceStrings.Get(-408503780);
            XElement doc = XElement.Parse(text);
            Save(ResourceStrings.Get(-408503843), doc);
            Save(ResourceStrings.Get(-408503881), doc);
        }
    }

    /// <summary>
    /// Writes two fixed documents, each saved under two file names. The documents are built from
    /// resource text, not from entries.
    /// </summary>
    internal static void SaveFixedDocuments()
    {
        string first = ResourceStrings.Get(-408503889);
        XElement firstDoc = XElement.Parse(first);
        Save(ResourceStrings.Get(-408504179), firstDoc);
        Save(ResourceStrings.Get(-408502432), firstDoc);
        string second = ResourceStrings.Get(-408502443);
        XElement secondDoc = XElement.Parse(second);
        Save(ResourceStrings.Get(-408502925), secondDoc);
        Save(ResourceStrings.Get(-408502937), secondDoc);
    }

    /// <summary>
    /// Returns an empty string while the host is not idle. Otherwise it returns report blocks, each
    /// closed by the same separator line and two blank lines. An empty result means nothing was
    /// found.
    /// </summary>
    internal static string BuildConflictReport()
    {
        if (MainForm.Host.State != HostState.Idle)
            return string.Empty;

        string result = string.Empty;
        List<CommandContext> entries = Section.All.SelectMany(s => s.Commands).ToList();

        // The character check is skipped when no encoding is set or when the code page is 1251. A
        // null result from the document means there is nothing to report.
        if (DeviceConnection.Encoding != null && DeviceConnection.Encoding.CodePage != 1251)
        {
            string characters = MainForm.Host.Document.GetUnencodableCharacters();
            if (characters != null)
            {
                result = result + ResourceStrings.Get(-408502951) + AppEnvironment.NewLineText + string.Join(AppEnvironment.NewLineText, characters.Select(ch => ch.ToString()).ToArray());
                result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
            }
        }

        // Any exception while grouping duplicates is swallowed, so the later sections still run.
        try
        {
            // Entries without a symbol are left out. Symbols are grouped by GetGroupKey, so two
            // symbols can collide even when their full text differs.
            var groups = entries.Where(x => x.Symbol() != null).GroupBy(GetGroupKey);
            foreach (var group in groups)
            {
                if (group.Count() > 1)
                {
                    var items = group.Select(x => x);
                    // Only the first item's code decides, so a group that starts with a code above
                    // 240 is never reported.
                    if (items.First().Code() <= 240)
                    {
                        result = result + ResourceStrings.Get(-408503020) + group.Key + ResourceStrings.Get(-408502794) + AppEnvironment.NewLineText;
                        result = result + string.Join(ResourceStrings.Get(-408494722), items.Select(x => x.Name()).ToArray()) + AppEnvironment.NewLineText;
                        result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                    }
                }
            }
        }
        catch { }

        // The reserved list is split across four resources that are joined and then split on
        // commas. Empty pieces are dropped and repeated words are removed.
        string reserved = ResourceStrings.Get(-408502816) + ResourceStrings.Get(-408509444) + ResourceStrings.Get(-408509904) + ResourceStrings.Get(-408510057);
        IEnumerable<string> reservedWords = reserved.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct();
        IEnumerable<string> symbols = entries.Select(x => x.Symbol());
        IEnumerable<string> declarations = entries.SelectMany(x => x.HelpEntries).Select(h => h.Declaration());
        IEnumerable<string> helpOptions = entries.SelectMany(x => x.HelpEntries.SelectMany(h => h.Options).Select(o => o.Second()));
        IEnumerable<string> helpDeclarations = entries.SelectMany(x => x.HelpEntries).Select(h => h.Declaration());
        IEnumerable<string> fieldOptions = entries.SelectMany(x => x.FieldDefinitions.SelectMany(f => f.Options).Select(o => o.Second()));
        // Union removes duplicate names. Intersect with the default comparer then keeps only
        // exact, case-sensitive matches against the reserved words.
        IEnumerable<string> allNames = declarations.Union(helpOptions).Union(helpDeclarations).Union(fieldOptions).Union(symbols);
        IEnumerable<string> clashes = allNames.Intersect(reservedWords);
        if (clashes.Count() > 0)
        {
            result = result + ResourceStrings.Get(-408510074) + AppEnvironment.NewLineText + string.Join(AppEnvironment.NewLineText, clashes.ToArray());
            result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
        }

        try
        {
            // These sequences are lazy, so each loop below runs CreateFieldInfo again and gets
            // fresh FieldInfo objects. FieldInfo does not override equality, so Union keeps every
            // instance.
            IEnumerable<FieldInfo> helpFields = entries.SelectMany(CreateHelpFields);
            IEnumerable<FieldInfo> optionFields = entries.SelectMany(CreateOptionFields);

            // Groups option fields from both sources by their literal value. A value used by only
            // one field is not reported.
            foreach (var group in helpFields.Union(optionFields).GroupBy(x => x.Value))
            {
                if (group.Count() > 1)
                {
                    var fieldGroup = new FieldGroup();
                    fieldGroup.Fields = group.Select(x => x).ToArray();
                    // If every field is of the same kind, a report appears only when their details
                    // differ. If the kinds are mixed, the whole group is always reported under a
                    // two-line header. For example, three fields with one value and one kind,
                    // where one field's details differ, give one block that lists all three
                    // fields.
                    if (fieldGroup.Fields.All(fieldGroup.HasSameKind))
                    {
                        if (!fieldGroup.Fields.All(fieldGroup.HasSameDetails))
                        {
                            result = result + ResourceStrings.Get(-408510354) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                            for (int i = 0; i < fieldGroup.Fields.Count(); i++)
                                result += DescribeField(fieldGroup.Fields[i]);
                            result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                        }
                    }
                    else
                    {
                        result = result + ResourceStrings.Get(-408510232) + AppEnvironment.NewLineText;
                        result = result + ResourceStrings.Get(-408510275) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                        for (int i = 0; i < fieldGroup.Fields.Count(); i++)
                            result += DescribeField(fieldGroup.Fields[i]);
                        result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                    }
                }
            }

            // Fields that share a description are checked pairwise for values that differ but look
            // alike.
            foreach (var group in helpFields.Union(optionFields).GroupBy(x => x.Description))
            {
                if (group.Count() > 1)
                {
                    FieldInfo[] fields = group.Select(x => x).ToArray();
                    foreach (FieldInfo field in fields)
                        field.Segments = string.Join(ResourceStrings.Get(-408489140), Regex.Split(field.Value, ResourceStrings.Get(-408508549)));

                    // Every unordered pair is visited once. For example, 3 fields give 3 pairs.
                    foreach (IEnumerable<FieldInfo> pair in CollectionHelpers.Combinations(fields, 2))
                    {
                        FieldInfo first = pair.ElementAt(0);
                        FieldInfo second = pair.ElementAt(1);
                        // Pairs with equal values are skipped, because the value grouping above
                        // already covers them.
                        if (first.Value != second.Value)
                        {
                            double wordPercent;
                            double expressionPercent;
                            int similarity = (int)TextMetrics.WordMatchPercent(pair.ElementAt(0).Segments, pair.ElementAt(1).Segments, out wordPercent, out expressionPercent);
                            // Tags that are identical and have at least three comma-separated
                            // parts, such as "a,b,c", are reported on their own. The continue then
                            // skips the similarity test for that pair.
                            if (first.Tags == second.Tags && first.Tags.Split(',').Count() > 2)
                            {
                                result += ResourceStrings.Get(-408508591);
                                result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408508636);
                                result = result + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                                for (int i = 0; i < 2; i++)
                                    result += DescribeField(pair.ElementAt(i));
                                result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                                continue;
                            }
                            // The threshold applies to the truncated integer score. A score of
                            // 76.9 becomes 76 and is not reported, while 77 is.
                            if (similarity > 76)
                            {
                                result += ResourceStrings.Get(-408508662);
                                result = string.Concat(result, ResourceStrings.Get(-408508452), similarity, ResourceStrings.Get(-408508495), (int)wordPercent, ResourceStrings.Get(-408508482), (int)expressionPercent, ResourceStrings.Get(-408488989));
                                result = result + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                                for (int i = 0; i < 2; i++)
                                    result += DescribeField(pair.ElementAt(i));
                                result = result + AppEnvironment.NewLineText + ResourceStrings.Get(-408503001) + AppEnvironment.NewLineText + AppEnvironment.NewLineText;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Unlike the first try block, errors here stop in an attached debugger and are
            // rethrown to the caller.
            if (Debugger.IsAttached)
                Debugger.Break();
            throw;
        }
        return result;
    }

    /// <summary>
    /// Gives one block per field: the entry name, the upper-cased key with the value, the tags and
    /// the description, then a blank line.
    /// </summary>
    private static string DescribeField(FieldInfo field)
    {
        string text = ResourceStrings.Get(-408510418) + field.Entry.Name() + AppEnvironment.NewLineText;
        text = text + field.Key.ToUpper() + ResourceStrings.Get(-408510438) + field.Value + AppEnvironment.NewLineText;
        text = text + ResourceStrings.Get(-408510455) + field.Tags + AppEnvironment.NewLineText;
        text = text + ResourceStrings.Get(-408510214) + field.Description + AppEnvironment.NewLineText;
        text += AppEnvironment.NewLineText;
        return text;
    }

    /// <summary>
    /// Commands whose name contains the resource substring get no reference. Their entry files can
    /// still exist.
    /// </summary>
    private static XElement BuildSectionElement(Section section)
    {
        return new XElement(ResourceStrings.Get(-408508499),
            new XAttribute(ResourceStrings.Get(-408494231), CollectionHelpers.ToSafeString(section.Identifier())),
            new XElement(ResourceStrings.Get(-408508518), CollectionHelpers.ToSafeString(section.Title())),
            section.Commands.Where(x => !x.Name().Contains(ResourceStrings.Get(-408491723))).Select(BuildEntryReference).ToArray());
    }

    /// <summary>
    /// The reference uses FormatEntryText, so it matches the unprefixed file name from
    /// BuildEntryElement's second pass.
    /// </summary>
    private static XElement BuildEntryReference(CommandContext entry)
    {
        return new XElement(ResourceStrings.Get(-408501402), new XAttribute(ResourceStrings.Get(-408508532), FormatEntryText(entry)));
    }

    /// <summary>
    /// Symbols without the marker group under their full text. Otherwise the key is whatever
    /// CollectionHelpers.Extract returns for the symbol and the marker.
    /// </summary>
    private static string GetGroupKey(CommandContext entry)
    {
        if (!entry.Symbol().Contains(ResourceStrings.Get(-408488973)))
            return entry.Symbol();
        return CollectionHelpers.Extract(entry.Symbol(), null, ResourceStrings.Get(-408488973));
    }

    /// <summary>
    /// Only help entries of kind Option are used. The context carries the entry into
    /// CreateFieldInfo, which Select calls with the help entry alone.
    /// </summary>
    private static IEnumerable<FieldInfo> CreateHelpFields(CommandContext entry)
    {
        var context = new EntryContext();
        context.Entry = entry;
        return context.Entry.HelpEntries.Where(h => h.Kind() == ParameterType.Option).Select(context.CreateFieldInfo);
    }

    /// <summary>
    /// Same as CreateHelpFields, but for field definitions whose Kind2 is Option.
    /// </summary>
    private static IEnumerable<FieldInfo> CreateOptionFields(CommandContext entry)
    {
        var context = new OptionEntryContext();
        context.Entry = entry;
        return context.Entry.FieldDefinitions.Where(f => f.Kind2() == ParameterKind.Option).Select(context.CreateFieldInfo);
    }

    private sealed partial class PassState
    {
        /// <summary>
        /// The two flags are always set as opposites, one per pass. Both exist so conditions can
        /// test either one.
        /// </summary>
        public bool IsFirstPass;
        public bool IsSecondPass;
    }

    private sealed partial class EntryContext
    {
        public CommandContext Entry;
    }

    private sealed partial class OptionEntryContext
    {
        public CommandContext Entry;
    }

    private sealed partial class ExportContext
    {
        /// <summary>
        /// Must be set before Run is called. ExportAll does this.
        /// </summary>
        public ConfigBuilder.BuildResult Settings;
    }

    private sealed partial class FieldGroup
    {
        public FieldInfo[] Fields;
    }

    /// <summary>
    /// One option value from either source, tied back to its entry for the report.
    /// </summary>
    private sealed class FieldInfo
    {
        public CommandContext Entry;
        public string Value;
        public string Description;
        public string Tags;
        /// <summary>
        /// Key defaults to empty so DescribeField can upper-case it without a null check. Segments
        /// stays empty until the description check fills it in.
        /// </summary>
        public string Key = string.Empty;
        public string Segments = string.Empty;
    }
}
