/*
 * Turns a PDF into parsed parameter entries in stages. ExtractPdfText fills RawText from every
 * page, CleanExtractedText cuts and tidies it into CleanText, and ParseEntries splits CleanText at
 * star markers into ItemRegistry groups holding ParameterEditor entries. Each stage writes its
 * result as a numbered UTF-8 snapshot through SaveProcessShadow. The stages pass text to each
 * other through the instance fields, so they must run in that order on one instance. The static
 * LastPath set by ExtractPdfText is what ParseRevision later reads, and DetectEncoding also sets
 * the shared FiscalPrinter.DefaultFlags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;

public sealed class DocumentParser
{
    /// <summary>
    /// Filled by ExtractPdfText and read by BuildNormalizedText and CleanExtractedText. Each of the
    /// three text fields keeps its last value until the stage that writes it runs again.
    /// </summary>
    public string RawText = string.Empty;
    public string NormalizedText = string.Empty;
    public string CleanText = string.Empty;

    public DocumentParser() { }
    /// <summary>
    /// Static, so shared by every DocumentParser. Both fields are set only after a successful
    /// extraction, and LastPath is the input of ParseRevision.
    /// </summary>
    public static string LastText = string.Empty;
    public static string LastPath = string.Empty;
    /// <summary>
    /// Извлекает текст со всех страниц PDF-файла и запоминает его вместе с путём.
    /// </summary>
    public string ExtractPdfText(string path)
    {
        PdfReader reader = null;
        // The reader opens before RawText is reset, so a file that cannot be opened leaves the
        // previous RawText in place.
        reader = new PdfReader(path);
        RawText = string.Empty;
        try
        {
            // Page numbers are 1-based, and page texts are joined with no separator. The finally
            // closes the reader even when a page fails, but then the snapshot and the static
            // fields below are not updated.
            for (int pageNumber = 1; pageNumber <= reader.NumberOfPages; pageNumber++)
            {
                RawText += PdfTextExtractor.GetTextFromPage(reader, pageNumber, new SimpleTextExtractionStrategy());
            }
        }
        finally
        {
            reader.Close();
        }
        SaveProcessShadow(RawText, "0.ZFP.RestoreSource.Original.Text.cou");
        LastText = RawText;
        LastPath = path;
        return RawText;
    }
    /// <summary>
    /// Определяет кодировку по имени файла.
    /// </summary>
    public Encoding DetectEncoding(FileInfo pfi)
    {
        // The name is upper-cased, so every check below is case-insensitive. Each check is a
        // substring test anywhere in the name.
        var name = pfi.Name.ToUpper();
        // This writes shared static state: the flags become 2, or 12 when the name contains FIX,
        // before any encoding is chosen.
        FiscalPrinter.DefaultFlags = 2;
        try
        {
            if (name.Contains(@"FIX"))
                FiscalPrinter.DefaultFlags = 12;
        }
        catch
        {

        }
        // The first matching check wins, so order matters: MODEL_DE.TXT contains EL_ before DE_ is
        // tested and gets code page 1253 rather than 1252. The Windows code pages used are 1250
        // (Central European), 1251 (Cyrillic), 1252 (Western), 1253 (Greek), 1254 (Turkish) and
        // 1257 (Baltic).
        if (name.Contains(@"BL_"))
            return Encoding.GetEncoding(1251);
        else if (name.Contains(@"KU_"))
            return Encoding.GetEncoding(1251);
        else if (name.Contains(@"KY_"))
            return Encoding.GetEncoding(1251);
        else if (name.Contains(@"RS_"))
            return Encoding.GetEncoding(1251);
        else if (name.Contains(@"TAT"))
            return Encoding.GetEncoding(1251);
        else if (name.Contains(@"TR_"))
            return Encoding.GetEncoding(1254);
        else if (name.Contains(@"EE_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"EL_"))
            return Encoding.GetEncoding(1253);
        else if (name.Contains(@"HU_"))
            return Encoding.GetEncoding(1250);
        else if (name.Contains(@"LT_"))
            return Encoding.GetEncoding(1257);
        else if (name.Contains(@"CS_"))
            return Encoding.GetEncoding(1250);
        else if (name.Contains(@"DA_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"DE_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"EN_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"ES_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"FI_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"FR_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"GA_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"KK_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"NL_"))
            return Encoding.GetEncoding(1252);
        else if (name.Contains(@"PL_"))
            return Encoding.GetEncoding(1250);
        else
        {
            try
            {
                Logger.Log(@"Была произведена попытка опознавания кодировки текста. Названия профиля недостаточно для прямого опознавания.");
            }
            catch
            {
            }
            // A name with no known tag falls back to 1252 after a logged note. A failing logger
            // does not stop the fallback.
            return Encoding.GetEncoding(1252);
        }
    }
    /// <summary>
    /// Возвращает различающиеся допустимые символы из начальной части очищенного текста.
    /// </summary>
    public string ExtractUniqueChars()
    {
        List<char> charlist = new List<char>();
        if (CleanText != null)
        {
            string @sign = string.Empty;
            // Every occurrence of the text that ControlHelper.Take returns for these delimiters is
            // removed. When Take gives nothing, the whole CleanText is scanned.
            var txt = ControlHelper.Take(CleanText, "\r\n", "\r");
            if (!string.IsNullOrEmpty(txt))
                @sign = CleanText.Replace(txt, string.Empty);
            else
                @sign = CleanText;
            // The set holds the seven distinct characters v, 0, 1, -, A, Z and 9, and every other
            // character is dropped.
            var chars = new HashSet<char>(@"v011-AZ09");
            foreach (var ch in @sign)
            {
                if (chars.Contains(ch))
                {
                    charlist.Add(ch);
                }
            }
        }
        // Distinct keeps first-seen order, so AZ0A gives AZ0. Null, not an empty string, comes
        // back when CleanText is null or holds none of the set.
        if (SequenceHelper.HasItems(charlist))
            return new string(charlist.Distinct().ToArray());
        return null;
    }
    /// <summary>
    /// Разбирает метку даты и код из имени последнего загруженного файла.
    /// </summary>
    public static long ParseRevision(out string secondary)
    {
        // Failed checks in this method are only reported through ControlHelper.LogError. The
        // method has no return after them and goes on to the next step.
        if (string.IsNullOrEmpty(DocumentParser.LastPath))
            ControlHelper.LogError("Критическая ошибка. Договоры для статистики не указаны.");
        // The comma-separated fields come from the part of LastPath that ControlHelper.Take
        // returns for the closing bracket. The first field of 10 digits is the stamp, and the
        // first of two upper-case letters is the secondary code, so fields 2301151230 and NL give
        // secondary NL.
        var cols = ControlHelper.Take(LastPath, null, "]").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        var ticks = cols.Where(q => q.Length == 10).Where(q => q.All(char.IsDigit)).FirstOrDefault();
        var len = cols.Where(q => q.Length == 2).Where(q => q.All(char.IsUpper)).FirstOrDefault();
        secondary = len;
        if (string.IsNullOrEmpty(secondary))
            ControlHelper.LogError("Ошибка второго договора");
        string conversionError = "Конвертация провалилась. Неверный формат первичного кода сравнения.";
        if(ticks == null)
            ControlHelper.LogError(conversionError);
        try
        {
            // The DateTime is built only to validate the stamp as digit pairs for year (with 20 in
            // front), month, day, hour and minute. 2301151230 passes, while 2313151230 fails on
            // month 13. A missing stamp also lands in this catch, because Substring is called on
            // null.
            new DateTime(int.Parse("20" + ticks.Substring(0, 2)), int.Parse(ticks.Substring(2, 2)), int.Parse(ticks.Substring(4, 2)), int.Parse(ticks.Substring(6, 2)), int.Parse(ticks.Substring(8, 2)), 0);
        }
        catch
        {
            ControlHelper.LogError(conversionError);
        }
        long mins = 0;
        // The same 10 digits are returned as a number.
        if (!long.TryParse(ticks, out mins))
        {
            ControlHelper.LogError("Не прошла конвертация секунд.");
        }
        // For stamp 2301151230 the result is the number 2301151230. When the stamp is missing or
        // not all digits, TryParse leaves 0.
        return mins;
    }
    /// <summary>
    /// Выделяет нужную часть исходного текста и убирает первые строки.
    /// </summary>
    public string BuildNormalizedText()
    {
        // Each Take narrows NormalizedText in turn: first from the given heading, then by the
        // IGNORETHIS marker and the three alternative end phrases, as ControlHelper.Take applies
        // them.
        this.NormalizedText = ControlHelper.Take(RawText, "Na Leeg De Adresse", (string)null);
        this.NormalizedText = ControlHelper.Take(this.NormalizedText, "IGNORETHIS", new string[] { "TO THIS", "from this", "te deze" });
        this.NormalizedText = ResourceTextLookup.Resolve(1106205220) + Palette.NewLine + Palette.NewLine + this.NormalizedText;
        // In multiline mode ^.*\n matches each whole line including its newline, because . stops
        // at \n but takes \r. Every such line, including the prepended header lines, becomes the
        // resolved replacement text; only a final line without \n stays as it was.
        this.NormalizedText = System.Text.RegularExpressions.Regex.Replace(this.NormalizedText, "^.*\n", ResourceTextLookup.Resolve(1106197733), System.Text.RegularExpressions.RegexOptions.Multiline);

        return this.NormalizedText;
    }
    /// <summary>
    /// Очищает извлечённый текст от служебных строк и лишних символов.
    /// </summary>
    public string CleanExtractedText()
    {
        int k = 0;
        // The cut starts five characters before the position ControlHelper.Find reports. A result
        // of 0 or below counts as not found, and CleanText then keeps its previous value under the
        // logged error.
        if ((k = ControlHelper.Find(RawText, "Pagina 1 van 1", 0, 2)) > 0)
            this.CleanText = RawText.Substring(k - 5);
        else
            ControlHelper.LogError("Пустой разбор. Документ не признан правильным. Возможно, тип не определён.");
        // The two ParameterEditor texts are put in front on every run, before the ECLI cut, so
        // they stay part of the result.
        CleanText = ParameterEditor.WriteSepEndText + ParameterEditor.WriteAutoGsnText + CleanText;
        // The text is cut at the first "ECLI:NL"; without it the text runs to its end.
        int end = CleanText.IndexOf("ECLI:NL", StringComparison.InvariantCultureIgnoreCase);
        if (end >= 0)
            CleanText = CleanText.Substring(0, end);
        // This is the same whole-line replacement as in BuildNormalizedText, applied before the
        // dash and page-line cleanups.
        CleanText = System.Text.RegularExpressions.Regex.Replace(CleanText, "^.*\n", ResourceTextLookup.Resolve(1106197733), System.Text.RegularExpressions.RegexOptions.Multiline);
        // En dashes become plain hyphens, so the page-line pattern below also matches lines
        // written with an en dash.
        CleanText = CleanText.Replace('–', '-');
        // Page-number lines and lone "[A]" lines are removed; the anchors match at each line.
        CleanText = System.Text.RegularExpressions.Regex.Replace(CleanText, @"^\d+(-\[A\])?$", "", System.Text.RegularExpressions.RegexOptions.Multiline);
        CleanText = System.Text.RegularExpressions.Regex.Replace(CleanText, @"^\[A\]$", "", System.Text.RegularExpressions.RegexOptions.Multiline);
        // Whitespace before punctuation is dropped, so "word , next ." becomes "word, next.".
        CleanText = System.Text.RegularExpressions.Regex.Replace(CleanText, @"\s+(?=[\,\.\!\?\:\;])", string.Empty);
        // These breaks fire only with a debugger attached and only for a match after index 0. They
        // leave the text unchanged.
        if(System.Diagnostics.Debugger.IsAttached)
        {
            if (CleanText.IndexOfAny(new char[] { '’', '‘', '’' }) > 0)
                System.Diagnostics.Debugger.Break();
            if (CleanText.IndexOfAny(new char[] { '↡', '\f', '\r' }) > 0)
                System.Diagnostics.Debugger.Break();
        }
        // Down-arrow and form-feed characters become line breaks and every \r is removed, so
        // CleanText leaves here with \n line endings only for ParseEntries to split.
        CleanText = CleanText.Replace('↡', '\n');
        CleanText = CleanText.Replace('\f', '\n');
        CleanText = CleanText.Replace("\r", string.Empty);
        SaveProcessShadow(CleanText, "1.SRC.RestoreSource.Text.cou");
        return CleanText;
    }
    /// <summary>
    /// Делит очищенный текст на группы и записи параметров и заполняет их.
    /// </summary>
    public string ParseEntries()
    {
        // The lookahead split keeps each *name* or **name** marker at the start of its piece; the
        // lookbehind keeps a **name** marker whole, and a "*name* = " line stays in its entry.
        var blocks = Regex.Split(CleanText, @"(?<!\*)(?=\*+\w+\*(?!\s=\s))");
        // The pieces, joined by CRLF, are written as the stage 2 snapshot and also returned, so
        // the caller gets the split text, not the parsed entries.
        var src_file = string.Join("\r\n", blocks);
        SaveProcessShadow(src_file, "2.SRC.RestoreSource.Lines.cou");
        // registry and editor live across iterations, so an entry attaches to the latest group. An
        // entry seen before any group reaches registry.Items.Add with registry null, and the catch
        // below records this on that entry.
        ItemRegistry registry = null; ParameterEditor editor = null;
        var _unselectedblock = string.Empty;
        foreach (var _block in blocks.Where(q => !string.IsNullOrEmpty(q)))
        {
            try
            {
                _unselectedblock = _block.TrimStart();
                // Pieces with a leading "**" start a new group; later entries attach to the most
                // recent group, and text before the first marker is skipped.
                if (_unselectedblock.StartsWith("**"))
                {
                    registry = new ItemRegistry();
                    // The group name is the upper-cased text that Take returns before the resolved
                    // separator, or the whole upper-cased piece when that is empty. The title is
                    // the trimmed rest after the separator.
                    string name = ControlHelper.Take(_unselectedblock, null, ResourceTextLookup.Resolve(1106197733)).ToUpper();
                    registry.Name(name.Length > 0 ? name : _unselectedblock.ToUpper());
                    registry.Title(ControlHelper.Take(_unselectedblock, ResourceTextLookup.Resolve(1106197733), (string)null).Trim());
                }
                else if (_unselectedblock.StartsWith("*"))
                {
                    editor = new ParameterEditor();
                    registry.Items.Add(editor);
                    editor.Section(registry);
                    editor.FormatText(_unselectedblock);
                    this.ValidateEntry(editor);
                    // The code between the first pair of stars is read as a hexadecimal byte: *1A*
                    // gives Kind 26 and *F5* gives 245. A non-hex name or a value above FF throws
                    // and is recorded as an entry error, and parsing of the entry continues.
                    string code = ControlHelper.Take(_unselectedblock, "*", "*").Trim();
                    try
                    {
                        editor.Kind(byte.Parse(code, NumberStyles.HexNumber));
                    }
                    catch
                    {
                        editor.AppendError(ResourceTextLookup.Resolve(1106204829), "Не является функциональным объектом");
                    }
                    editor.Title(ControlHelper.Take(_unselectedblock, "*", ResourceTextLookup.Resolve(1106204838)));
                    editor.DefaultValue(ControlHelper.Take(_unselectedblock, ResourceTextLookup.Resolve(1106204885), (string)null).Trim());
                    // An empty default value, or one whose part before s is blank, gets the same
                    // resolved error message. A Take failure gets its own time error.
                    if (!string.IsNullOrEmpty(editor.DefaultValue()))
                    {
                        try
                        {
                            editor.Unit(ControlHelper.Take(editor.DefaultValue(), null, "s").Trim());
                            if (editor.Unit().Length == 0)
                            {
                                editor.Unit(null);
                                editor.AppendError(ResourceTextLookup.Resolve(1106204829), ResourceTextLookup.Resolve(1106204867));
                            }
                        }
                        catch
                        {
                            editor.AppendError(ResourceTextLookup.Resolve(1106204829), "Время указано неверно.");
                        }
                    }
                    else
                    {
                        editor.AppendError(ResourceTextLookup.Resolve(1106204829), ResourceTextLookup.Resolve(1106204867));
                    }
                    // For kinds above 240 the title keeps only the part after the first dash; a title
                    // without a dash stays whole.
                    if (editor.Kind() > 240)
                    {
                        if (editor.Title().Contains("-"))
                            editor.Title(editor.Title().Split(new char[] { '-' })[1]);
                    }
                    else
                    {
                        try
                        {
                            int uper = 0; bool doper = false;
                            for (; uper < editor.Title().Length; uper++)
                            {
                                // && binds tighter than ||, so there are two kinds of split point.
                                // One is an upper-case letter after index 8 that is followed by a
                                // lower-case letter and not preceded by '('. The other is the
                                // start of SET or VAT at any index. Reading uper + 1 or uper + 2
                                // past the end throws, and the catch below only breaks into an
                                // attached debugger.
                                if (uper > 8 && char.IsUpper(editor.Title()[uper]) && uper < editor.Title().Length && char.IsLower(editor.Title()[uper + 1]) && uper < editor.Title().Length && editor.Title()[uper - 1] != '(' || (editor.Title()[uper] == 'S' && editor.Title()[uper + 1] == 'E' && editor.Title()[uper + 2] == 'T' || editor.Title()[uper] == 'V' && editor.Title()[uper + 1] == 'A' && editor.Title()[uper + 2] == 'T'))
                                {
                                    doper = true;
                                    break;
                                }
                            }
                            if (doper)
                            {
                                // The title is rotated around the split point: "Foo bar - Baz qux"
                                // splits at index 10 and becomes "Baz qux Foo bar". Trailing
                                // dashes, spaces and commas are stripped from the moved front
                                // part.
                                editor.Title(editor.Title().Substring(uper) + " " + editor.Title().Substring(0, uper).TrimEnd(new char[] { '-', ' ', ',' }));
                            }
                        }
                        catch
                        {
                            if (System.Diagnostics.Debugger.IsAttached)
                                System.Diagnostics.Debugger.Break();
                        }
                    }
                    // Every *name* = marker, in any case, is rewritten to the fixed token
                    // "v011-AZ09 = ". That token then serves as the start for MinValue and as the
                    // end for Category below.
                    _unselectedblock = Regex.Replace(_unselectedblock, "(\\*\\w+\\*\\s=\\s)", @"v011-AZ09 = ", RegexOptions.IgnoreCase);
                    _unselectedblock = Regex.Replace(_unselectedblock, "(\\*TCU_NUM\\*\\s=\\s)", @"v011-AZ09 = ", RegexOptions.IgnoreCase);
                    editor.MinValue(ControlHelper.Take(_unselectedblock, "v011-AZ09 = ", new string[]{ "\r", "." }));
                    editor.HelpText(ControlHelper.Take(_unselectedblock, ResourceTextLookup.Resolve(1106204838), ResourceTextLookup.Resolve(1106204744)));
                    if (editor.HelpText().Length == 0)
                    {
                        editor.AppendError(ResourceTextLookup.Resolve(1106204829), "MTitle is null");
                    }
                    else
                    {
                        editor.HelpText(editor.HelpText().Replace(ResourceTextLookup.Resolve(1106197733), string.Empty));
                    }
                    editor.Notes(ControlHelper.Take(_unselectedblock, ResourceTextLookup.Resolve(1106206610), ResourceTextLookup.Resolve(1106206597)).TrimStart(new char[] { ' ', ':' }));
                    editor.Category(ControlHelper.Take(_unselectedblock, ResourceTextLookup.Resolve(1106204744), "v011-AZ09 = "));
                    editor.Category(editor.Category().Replace(ResourceTextLookup.Resolve(1106197733), string.Empty));
                    // The category is compared lower-cased and trimmed. IsRequired needs the Dutch
                    // phrase at its start, while IsLocked needs any of three phrases anywhere in
                    // it.
                    string category = editor.Category().ToLower().Trim();
                    editor.IsRequired(category.StartsWith(@"de rechtbank heeft het volgende overwogen"));
                    editor.IsLocked(category.Contains(@"gaat vonnis wijzen") || category.Contains(@"gaat arrest wijzen") || category.Contains(@"comparitiezitting hervatten"));
                    editor.MaxValue(ControlHelper.Take(_unselectedblock, "states:", ResourceTextLookup.Resolve(1106204885)));
                    editor.Tooltip(ControlHelper.Take(_unselectedblock, ResourceTextLookup.Resolve(1106206597), new string[] { ResourceTextLookup.Resolve(1106204885), "states:" }));
                    // Both parsers run last, after every field above has been set on the entry.
                    UsageParser.ParseDefinitions(editor);
                    Exporter.ParseLines(editor);
                }
            }
            catch (Exception e)
            {
                // editor still points at the newest entry, so a failure while reading a group
                // header is recorded on the previous block's entry. The block text is logged
                // either way.
                if (editor != null)
                    editor.AppendError("File wasn't loaded", e.Message);
                ControlHelper.LogError(e.Message + "\r\nДанные:\r\n" + _unselectedblock);
            }
        }
        // Groups that ended up with no entries, such as a header followed directly by another
        // header, are dropped from the shared Registry list.
        ItemRegistry.Registry = ItemRegistry.Registry.Except(ItemRegistry.Registry.Where(q => q.Items.Count == 0)).ToList();
        return src_file;
    }
    /// <summary>
    /// Сохраняет промежуточный текст в рабочую папку, ошибки записи пропускаются.
    /// </summary>
    private void SaveProcessShadow(string WrittenText, string WrittenName)
    {
        try
        {
            // The snapshot overwrites any earlier file of the same name in Palette.OutputPath. The
            // prefixes 0, 1 and 2 follow the stage order of extraction, cleaning and splitting.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Palette.OutputPath, WrittenName), WrittenText, Encoding.UTF8);
        }
        catch
        {
        }
    }
    /// <summary>
    /// Проверяет разметку записи и добавляет к ней замечания.
    /// </summary>
    private void ValidateEntry(ParameterEditor editor)
    {
        // Checks run only in Mode 0. Each missing marker adds one more error under the same key,
        // so an entry can collect up to six.
        if (MainForm.Instance.Mode == 0)
        {
            // The entry text is lower-cased before every Contains test, so the literal case-number
            // phrase matches in any case.
            string id = editor.FormatText().ToLower();
            if(!id.Contains("номер дела"))
            {
                editor.AppendError(ResourceTextLookup.Resolve(1106206492), "ДЕЛО БЕЗ НОМЕРА В ТЕЛЕ ПРОТОКОЛА");
            }
            if(!id.Contains(ResourceTextLookup.Resolve(1106204838)))
            {
                editor.AppendError(ResourceTextLookup.Resolve(1106206492), "Неверное обращение");
            }
            if(!id.Contains(ResourceTextLookup.Resolve(1106204744)))
            {
                editor.AppendError(ResourceTextLookup.Resolve(1106206492), "В блоках нет метки времени или секунд");
            }
            if(!id.Contains(ResourceTextLookup.Resolve(1106206610)))
            {
                editor.AppendError(ResourceTextLookup.Resolve(1106206492), "не является объектом");
            }
            if(!id.Contains(ResourceTextLookup.Resolve(1106206597)))
            {
                editor.AppendError(ResourceTextLookup.Resolve(1106206492), "Нарушена разметка блока");
            }
            if(!id.Contains(ResourceTextLookup.Resolve(1106206350)))
            {
                editor.AppendError(ResourceTextLookup.Resolve(1106206492), ResourceTextLookup.Resolve(1106206397));
            }
        }
    }
}
