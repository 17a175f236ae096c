/*
 * Turns one parameter's usage definition, together with the matching notes from a ParameterEditor,
 * into properties: tag, value kind, length limits, date pattern, caption, format text and lists of
 * options or flag ranges. ParseDefinitions is the entry point. It splits the editor's help text
 * into definitions, runs the private Parse on a fresh UsageParser for each one, and appends each
 * parser to editor.items: optional ones first, then the required usage/definition pairs. Parse
 * reads the definition to choose the kind and limits, then takes the tag's note block from
 * editor.Notes() to fill format, caption and the option or flag lists. Failures inside Parse are
 * reported through editor.AppendError and HasError, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public sealed class UsageParser
{
    private string tag;
    private string caption;
    private int minimum;
    private int maximum;
    private bool repeatable;
    private int precision;
    private string format;
    private bool optional;
    private string usage;
    private bool singleton;
    private string prefix;
    private string suffix;
    private bool hasSign;
    private ValueFormat kind;
    private string remaining;
    private bool hasError;

    /// <summary>
    /// Filled by the option loop in Parse, one pair per option entry: the cleaned first piece and
    /// the trimmed second piece.
    /// </summary>
    public List<ControlPair<string, string>> Options = new List<ControlPair<string, string>>();
    /// <summary>
    /// Filled by the flags loop in Parse, one range per flag entry, keyed by the entry's leading
    /// bit number.
    /// </summary>
    public List<ValueRange> ValueRanges = new List<ValueRange>();

    public UsageParser()
    {
        // Caption, usage and remaining start as empty strings, so HasCaption is false and GetUsage
        // returns an empty string until SetUsage is called. Tag, format, prefix and suffix stay
        // null until Parse reaches the steps that set them.
        string text = string.Empty;
        this.SetCaption(text);
        this.SetUsage(text);
        SetRemaining(text);
    }

    public string GetTag()
    {
        return tag;
    }

    public void SetTag(string value)
    {
        tag = value;
    }

    public string GetCaption()
    {
        return caption;
    }

    public void SetCaption(string value)
    {
        caption = value;
    }

    public bool HasCaption()
    {
        // Null and empty captions both count as absent; Parse uses this to decide where the format
        // text starts.
        return this.GetCaption() != null && this.GetCaption().Length > 0;
    }

    public int GetMinimum()
    {
        return minimum;
    }

    public void SetMinimum(int value)
    {
        minimum = value;
    }

    public int GetMaximum()
    {
        return maximum;
    }

    public void SetMaximum(int value)
    {
        maximum = value;
    }

    public bool GetRepeatable()
    {
        return repeatable;
    }

    public void SetRepeatable(bool value)
    {
        repeatable = value;
    }

    public int GetPrecision()
    {
        return precision;
    }

    public void SetPrecision(int value)
    {
        precision = value;
    }

    public string GetFormat()
    {
        return format;
    }

    public void SetFormat(string value)
    {
        format = value;
    }

    public bool IsOptional()
    {
        return optional;
    }

    public void SetOptional(bool value)
    {
        optional = value;
    }

    public string GetUsage()
    {
        return usage;
    }

    public void SetUsage(string value)
    {
        usage = value;
    }

    public bool IsSingleton()
    {
        return singleton;
    }

    public void SetSingleton(bool value)
    {
        singleton = value;
    }

    public string GetPrefix()
    {
        return prefix;
    }

    public void SetPrefix(string value)
    {
        prefix = value;
    }

    public string GetSuffix()
    {
        return suffix;
    }

    public void SetSuffix(string value)
    {
        suffix = value;
    }

    public bool HasSign()
    {
        return hasSign;
    }

    public void SetHasSign(bool value)
    {
        hasSign = value;
    }

    public ValueFormat GetKind()
    {
        return kind;
    }

    public void SetKind(ValueFormat value)
    {
        kind = value;
    }

    public string GetRemaining()
    {
        return remaining;
    }

    public void SetRemaining(string value)
    {
        remaining = value;
    }

    public bool HasError()
    {
        return hasError;
    }

    public void SetHasError(bool value)
    {
        hasError = value;
    }

    /// <summary>
    /// Works in four stages. The definition sets tag, kind and limits; the tag's notes set the
    /// format and may override the kind; a caption is split off the format; and the entries after
    /// the notes fill Options or ValueRanges. Any exception stops parsing at that point and lands
    /// in the catch at the end.
    /// </summary>
    private void Parse(string definition, ParameterEditor editor)
    {
        this.SetTag(definition);
        this.SetKind(ValueFormat.Text);
        // Both limits default to 10; every branch that recognizes a length overwrites both, so the
        // pair only survives for definitions with no length part.
        this.SetMaximum(10);
        this.SetMinimum(10);
        try
        {
            // The regex rewrites the definition into the text the branches below test for markers;
            // the unmodified definition survives only as the initial tag.
            string text = Regex.Replace(definition, ResourceTextLookup.LookupString(1106197838), ResourceTextLookup.LookupString(1106197857));
            // A definition with none of '[', single quote or double quote is logged as an error
            // but is still parsed.
            if (text.IndexOfAny(new char[]
            {
                '[',
                '\'',
                '"'
            }) < 0)
            {
                ControlHelper.LogError(ResourceTextLookup.LookupString(1106197865));
            }

            // Hardcoded value: the text between the first two occurrences of the marker becomes
            // remaining, and both limits equal its length, so a 4-character value gives minimum
            // and maximum 4. The early return skips the notes, caption and option stages, so the
            // format stays null.
            if (text.Contains(ResourceTextLookup.LookupString(1106197857)))
            {
                this.SetTag(ControlHelper.Between(text, null, ResourceTextLookup.LookupString(1106197637)).Trim().Replace(ResourceTextLookup.LookupString(1106197857), string.Empty));
                SetRemaining(ControlHelper.Between(text, ResourceTextLookup.LookupString(1106197857), ResourceTextLookup.LookupString(1106197857)));
                int length;
                this.SetMaximum(length = GetRemaining().Length);
                this.SetMinimum(length);
                this.SetKind(ValueFormat.OptionHardcoded);
                return;
            }

            // Length part: the tag is the text before the opening marker, and lengthText is the
            // text up to the closing one.
            if (text.Contains(ResourceTextLookup.LookupString(1106197637)))
            {
                this.SetTag(ControlHelper.Between(text, null, ResourceTextLookup.LookupString(1106197637)).Trim());
                string lengthText = ControlHelper.Between(text, ResourceTextLookup.LookupString(1106197637), ResourceTextLookup.LookupString(1106197645));
                // Without the range separator the length is a single number, or a fixed 64 for the
                // two special spellings tested below.
                if (!lengthText.Contains(ResourceTextLookup.LookupString(1106197685)))
                {
                    this.SetKind(ValueFormat.Text);
                    // A tag whose lower-case form starts with the flags prefix becomes Flags,
                    // which later sends the entries after the notes to the flags loop instead of
                    // the option loop.
                    if (this.GetTag().ToLower().StartsWith(ResourceTextLookup.LookupString(1106197692)))
                    {
                        this.SetKind(ValueFormat.Flags);
                    }

                    lengthText = lengthText.ToLower().Trim();
                    if (lengthText.Contains(ResourceTextLookup.LookupString(1106197672)) || lengthText.Contains(ResourceTextLookup.LookupString(1106197723)))
                    {
                        int bits;
                        this.SetMinimum(bits = 64);
                        this.SetMaximum(bits);
                        this.SetRepeatable(true);
                        // Precision is the second '-' piece, trimmed; if there is no '-', indexing
                        // [1] throws and the catch sets both limits to 6.
                        if (lengthText.Contains(ResourceTextLookup.LookupString(1106197707)))
                        {
                            this.SetPrecision(int.Parse(lengthText.Split(new char[]
                            {
                                '-'
                            })[1].Trim()));
                        }
                    }
                    else
                    {
                        // A plain number gives equal limits, so "8" makes minimum and maximum 8;
                        // non-numeric text throws and ends in the catch.
                        int length;
                        this.SetMinimum(length = int.Parse(lengthText.Trim()));
                        this.SetMaximum(length);
                    }
                }
                else
                {
                    // With the separator, the first number is the maximum and the second the
                    // minimum, so pieces 12 and 2 give maximum 12 and minimum 2. Empty pieces are
                    // dropped, so a lone number leaves bounds[1] missing and throws.
                    this.SetKind(ValueFormat.Decimal);
                    string[] bounds = lengthText.Split(new string[]
                    {
                        ResourceTextLookup.LookupString(1106197685)
                    }, StringSplitOptions.RemoveEmptyEntries);
                    this.SetMaximum(int.Parse(bounds[0]));
                    this.SetMinimum(int.Parse(bounds[1]));
                }
            }
            else if (text.Contains(ResourceTextLookup.LookupString(1106193372)))
            {
                // Date or time value: the pattern between the first two markers is stored in
                // suffix and normalised below.
                this.SetKind(ValueFormat.DateTime);
                this.SetTag(ControlHelper.Between(text, null, ResourceTextLookup.LookupString(1106193372)).Trim());
                SetSuffix(ControlHelper.Between(text, ResourceTextLookup.LookupString(1106193372), ResourceTextLookup.LookupString(1106193372)));
                // Day and year letters are lowered and hour and second letters raised; with a day
                // or year part every 'm' is first raised, then only the first two 'M's stay, so a
                // pattern with month and minute letters keeps its month and gets its minutes back
                // as 'm', and a time of day alone keeps its 'm' as minutes.
                SetSuffix(GetSuffix().Replace('D', 'd'));
                SetSuffix(GetSuffix().Replace('Y', 'y'));
                SetSuffix(GetSuffix().Replace('h', 'H'));
                SetSuffix(GetSuffix().Replace('S', 's'));
                if (GetSuffix().IndexOfAny(new char[] { 'd', 'y' }) >= 0)
                    SetSuffix(GetSuffix().Replace('m', 'M'));
                char[] formatChars = GetSuffix().ToCharArray();
                // Example: "DD.MM.YYYY hh:mm" becomes "dd.MM.yyyy HH:mm", then "dd.MM.yyyy HH:MM"
                // because a day part is present; the third and fourth 'M' are lowered again,
                // giving "dd.MM.yyyy HH:mm".
                if (formatChars.Count((char ch) => ch == 'M') > 2)
                {
                    int count = 0;
                    for (int i = 0; i < formatChars.Length; i++)
                    {
                        if (formatChars[i] == 'M' && ++count > 2)
                        {
                            formatChars[i] = 'm';
                        }
                    }

                    SetSuffix(new string(formatChars));
                }

                // HasSign is true only when the suffix lacks the tested text, and only then is the
                // replacement applied to the suffix.
                this.SetHasSign(!GetSuffix().Contains(ResourceTextLookup.LookupString(1106192986)));
                if (HasSign())
                {
                    SetSuffix(GetSuffix().Replace(ResourceTextLookup.LookupString(1106197747), ResourceTextLookup.LookupString(1106197754)));
                }
            }

            // Every kind except the hardcoded one, which has already returned, reads the editor's
            // notes from here on.
            string remainingText = editor.Notes();
            // Cuts the note block for this tag out of remainingText by reference, so remainingText
            // continues after it and feeds the option and flag loops below.
            this.SetFormat(ControlHelper.Between(ref remainingText, ResourceTextLookup.LookupString(1106197733) + this.GetTag(), ResourceTextLookup.LookupString(1106197733), true, true));
            string firstNote = GetFormat();
            // rest is a separate string variable, so advancing it by reference in the loop leaves
            // remainingText at the end of the tag's note block. The option and flag loops
            // therefore start there, not after the joined lines.
            string rest = remainingText;
            // At most 40 continuation lines are joined onto the format.
            for (int j = 0; j < 40; j++)
            {
                string line = ControlHelper.Between(ref rest, string.Empty, ResourceTextLookup.LookupString(1106197733), true, true);
                if (string.IsNullOrEmpty(line))
                {
                    break;
                }

                string word = ControlHelper.Between(line, null, ResourceTextLookup.LookupString(1106193324)).Trim();
                // A line stops the join when its leading word starts with the stop prefix, or is a
                // capitalised word longer than 2 characters that also appears in the help text, or
                // is exactly 3 characters and starts with a non-letter; it also stops when the
                // line is over 10 characters and already ends the format, so a repeated line is
                // not appended twice.
                if (word.ToLower().StartsWith(ResourceTextLookup.LookupString(1106197741)) || (word.Trim().Length > 2 && char.IsUpper(word[0]) && editor.HelpText().Contains(word)) || (word.Length == 3 && !char.IsLetter(word[0])) || (line.Length > 0xA && GetFormat().EndsWith(line)))
                {
                    break;
                }

                // Lines are concatenated with no separator added; any spacing comes from the lines
                // themselves.
                this.SetFormat(GetFormat() + line);
            }

            this.SetFormat(GetFormat().Trim());
            // firstNote holds the format before joining, so the error and the kind checks below look
            // only at the tag's own first note.
            if (string.IsNullOrEmpty(firstNote))
            {
                // A missing note block is reported, but parsing continues with the kind and limits
                // taken from the definition.
                SetHasError(true);
                editor.AppendError(ResourceTextLookup.LookupString(1106197531) + this.GetTag(), ResourceTextLookup.LookupString(1106197553));
            }

            if (!string.IsNullOrEmpty(firstNote))
            {
                // Either marker in the first note makes the kind Decimal_plus_80h with minimum 2;
                // the maximum from the definition is kept.
                if (firstNote.Contains(ResourceTextLookup.LookupString(1106197547)) || firstNote.Contains(ResourceTextLookup.LookupString(1106197588)))
                {
                    this.SetKind(ValueFormat.Decimal_plus_80h);
                    this.SetMinimum(2);
                }
                else if (firstNote.Contains(ResourceTextLookup.LookupString(1106197568)) && !firstNote.Contains(ResourceTextLookup.LookupString(1106197576)))
                {
                    // The prefix is the marker followed by the first note up to the next note
                    // delimiter, with every '#' turned into '0', so "#.##" inside it becomes
                    // "0.00".
                    this.SetKind(ValueFormat.Decimal_with_format);
                    SetPrefix((ResourceTextLookup.LookupString(1106197568) + ControlHelper.Between(firstNote, ResourceTextLookup.LookupString(1106197568), ResourceTextLookup.LookupString(1106197733))).Replace('#', '0').Trim());
                }
            }

            if (!string.IsNullOrEmpty(GetFormat()))
            {
                // The caption sits between an opening and a closing marker in the format. When one
                // is found, the format keeps only the text after the closing marker; otherwise it
                // keeps only the text after the tag.
                this.SetCaption(ControlHelper.Between(GetFormat(), ResourceTextLookup.LookupString(1106193171), ResourceTextLookup.LookupString(1106193155)));
                if (HasCaption())
                {
                    this.SetFormat(ControlHelper.Between(GetFormat(), ResourceTextLookup.LookupString(1106193155), null));
                }
                else
                {
                    this.SetFormat(ControlHelper.Between(GetFormat(), this.GetTag(), null));
                }
            }

            // Flags kind reads flag entries and every other kind reads option entries, so one
            // parser never fills both lists.
            if (GetKind() == ValueFormat.Flags)
            {
                // For flags, remaining is overwritten with a fixed text, replacing the empty
                // string from the constructor.
                SetRemaining(ResourceTextLookup.LookupString(1106197618));
                while (true)
                {
                    // An empty char array makes TrimStart remove leading whitespace, so spacing
                    // between entries does not end the loop.
                    remainingText = remainingText.TrimStart(new char[0]);
                    if (!remainingText.StartsWith(ResourceTextLookup.LookupString(1106197626)))
                    {
                        break;
                    }

                    // Cuts the next entry out of remainingText by reference, so each pass moves
                    // forward; the loop ends at the first text that does not start with the flag
                    // marker.
                    string flagText = ControlHelper.Between(ref remainingText, ResourceTextLookup.LookupString(1106197606), ResourceTextLookup.LookupString(1106197733), false, true);
                    ControlHelper.Find(flagText, ResourceTextLookup.LookupString(1106195349), 0, 2);
                    string[] flagParts = new string[2];
                    flagParts[0] = ControlHelper.Between(flagText, null, ResourceTextLookup.LookupString(1106195349));
                    flagParts[1] = ControlHelper.Between(flagText, ResourceTextLookup.LookupString(1106195349), ResourceTextLookup.LookupString(1106197733));
                    // The piece before the separator must be an integer bit number; anything else
                    // throws into the catch.
                    int bit = int.Parse(flagParts[0].Trim());
                    flagParts[1] = flagParts[1].Trim();
                    // A single-digit value becomes a numeric range: bit 3 with value 1 gives
                    // ValueRange(3, 1, "") marked numeric. Any other value is kept as a label,
                    // with 0 as the number.
                    if (flagParts[1].Length == 1 && char.IsDigit(flagParts[1][0]))
                    {
                        ValueRange range = new ValueRange(bit, int.Parse(flagParts[1]), string.Empty);
                        range.SetNumeric(true);
                        this.ValueRanges.Add(range);
                    }
                    else
                    {
                        this.ValueRanges.Add(new ValueRange(bit, 0, flagParts[1].Trim()));
                    }
                }
            }
            else
            {
                while (true)
                {
                    remainingText = remainingText.TrimStart(new char[0]);
                    if (!remainingText.StartsWith(ResourceTextLookup.LookupString(1106197707)))
                    {
                        break;
                    }

                    // Each option entry is cut from remainingText by reference, and the first one
                    // found switches the kind to Option.
                    string optionText = ControlHelper.Between(ref remainingText, ResourceTextLookup.LookupString(1106197707), ResourceTextLookup.LookupString(1106197733), false, true);
                    this.SetKind(ValueFormat.Option);
                    string[] optionParts = optionText.Split(new char[]
                    {
                        '-'
                    });
                    // Three '-' pieces are accepted only when the regex-rewritten text contains
                    // the expected marker. In that case the first piece becomes the marker and the
                    // third becomes the value, dropping the middle one; otherwise an error is
                    // appended and the pieces are used as split.
                    if (optionParts.Length == 3)
                    {
                        if (Regex.Replace(optionText, ResourceTextLookup.LookupString(1106195357), ResourceTextLookup.LookupString(1106197857)).Contains(ResourceTextLookup.LookupString(1106195376)))
                        {
                            optionParts[0] = ResourceTextLookup.LookupString(1106197707);
                            optionParts[1] = optionParts[2];
                        }
                        else
                        {
                            editor.AppendError(ResourceTextLookup.LookupString(1106195386) + optionText, ResourceTextLookup.LookupString(1106195366));
                        }
                    }

                    // The first piece is cleaned by the regex before it is stored. An entry with
                    // no '-' has no second piece, so optionParts[1] throws and the catch ends
                    // parsing.
                    optionParts[0] = Regex.Replace(optionParts[0], ResourceTextLookup.LookupString(1106195405), string.Empty);
                    this.Options.Add(PairFactory.CreatePair<string, string>(optionParts[0], optionParts[1].Trim()));
                    // A value matching this pattern is reported, but the option has already been
                    // added to Options.
                    if (Regex.IsMatch(optionParts[1], ResourceTextLookup.LookupString(1106195426)))
                    {
                        editor.AppendError(ResourceTextLookup.LookupString(1106195386) + optionText, ResourceTextLookup.LookupString(1106195201));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The catch keeps everything set before the failure, including options and ranges
            // already added, and forces both limits to 6.
            SetHasError(true);
            editor.AppendError(ResourceTextLookup.LookupString(1106195232) + this.GetTag(), ex.Message);
            int length;
            this.SetMinimum(length = 6);
            this.SetMaximum(length);
        }
    }

    /// <summary>
    /// Reads editor.HelpText() in two sections. The body before the required section yields
    /// optional parsers, and the required section yields parsers built from usage/definition pairs;
    /// each parser is appended to editor.items once it has been parsed.
    /// </summary>
    internal static void ParseDefinitions(ParameterEditor editor)
    {
        string requiredText = null;
        string body = null;
        // Both markers must occur after the first character: IndexOf returns 0 for a marker at the
        // start, which counts as absent here.
        bool hasRequired = editor.HelpText().IndexOf(ResourceTextLookup.LookupString(1106192385)) > 0 && editor.HelpText().IndexOf(ResourceTextLookup.LookupString(1106195280)) > 0;
        if (hasRequired)
        {
            requiredText = ControlHelper.Between(editor.HelpText(), ResourceTextLookup.LookupString(1106192385), ResourceTextLookup.LookupString(1106195280), true);
            // The body is everything before the first marker followed by the required text, so the
            // required section is left out of the optional split.
            body = ControlHelper.Between(editor.HelpText(), null, ResourceTextLookup.LookupString(1106192385) + requiredText);
        }
        else
        {
            body = editor.HelpText();
        }

        string marker = null;
        bool separatorInserted = false;
        // When both start tests match, the second one's marker is kept because it is assigned
        // last.
        if (body.TrimStart(new char[0]).StartsWith(ResourceTextLookup.LookupString(1106195288)))
        {
            marker = ResourceTextLookup.LookupString(1106195288);
        }

        if (body.TrimStart(new char[0]).StartsWith(ResourceTextLookup.LookupString(1106195272)))
        {
            marker = ResourceTextLookup.LookupString(1106195272);
        }

        if (marker != null)
        {
            string head = ControlHelper.Between(body, marker, ResourceTextLookup.LookupString(1106195326));
            // When the head lacks the tested text, a separator is inserted right after the marker,
            // so the split below yields the marker as a part of its own; separatorInserted records
            // this.
            if (!head.Contains(ResourceTextLookup.LookupString(1106193144)))
            {
                body = body.Insert(body.IndexOf(marker) + marker.Length, ResourceTextLookup.LookupString(1106195302));
                separatorInserted = true;
            }
        }

        string[] parts = body.Split(new string[]
        {
            ResourceTextLookup.LookupString(1106195302)
        }, StringSplitOptions.RemoveEmptyEntries);
        // Only parts starting with the definition marker are parsed; all others are skipped.
        for (int i = 0; i < parts.Length; i++)
        {
            UsageParser parser = new UsageParser();
            string part = parts[i].Trim();
            if (part.Length != 0 && part.StartsWith(ResourceTextLookup.LookupString(1106195088)))
            {
                // The bare marker produced by the inserted separator is the first part and is
                // flagged as a singleton, which also skips the nesting check below.
                if (separatorInserted && part == marker && i == 0)
                {
                    parser.SetSingleton(true);
                }

                parser.SetOptional(true);
                if (!parser.IsSingleton())
                {
                    // Two or more '<' in a part are reported as an error unless the editor kind is
                    // 70 or 77; the part is still parsed.
                    if (part.Count((char c2) => c2 == '<') >= 2 && part.Count((char c2) => c2 == '<') >= 2 && editor.Kind() != 70 && editor.Kind() != 77)
                    {
                        editor.AppendError(ResourceTextLookup.LookupString(1106197531) + part, ResourceTextLookup.LookupString(1106195096));
                    }
                }

                // With more than two angle brackets in total, every leading '<' and trailing '>'
                // is trimmed, so "<<a>>" becomes "a"; otherwise the regex below rewrites the part.
                if (part.Count((char c2) => c2 == '<' || c2 == '>') > 2)
                {
                    string str = part.Trim().TrimEnd(new char[]
                    {
                        '>'
                    });
                    part = str.TrimStart(new char[]
                    {
                        '<'
                    });
                }
                else
                {
                    part = Regex.Replace(part, ResourceTextLookup.LookupString(1106195108), string.Empty);
                }

                // Parse runs before the parser is added, so editor.items receives it fully set,
                // including the optional flag set above.
                parser.Parse(part, editor);
                editor.items.Add(parser);
            }
        }

        if (hasRequired)
        {
            // Each pass takes two consecutive marked pieces from requiredText, first the usage
            // text and then the definition, advancing requiredText past each one. A missing piece
            // ends the loop, so a trailing usage without a definition is dropped.
            while (true)
            {
                string usageText = ControlHelper.Between(requiredText, ResourceTextLookup.LookupString(1106195088), ResourceTextLookup.LookupString(1106195326));
                if (usageText == string.Empty)
                {
                    break;
                }

                requiredText = ControlHelper.Between(requiredText, usageText, null);
                string definitionText = ControlHelper.Between(requiredText, ResourceTextLookup.LookupString(1106195088), ResourceTextLookup.LookupString(1106195326));
                if (definitionText == string.Empty)
                {
                    break;
                }

                requiredText = ControlHelper.Between(requiredText, definitionText, null);
                // The marker text is removed from the usage before it is stored.
                usageText = usageText.Replace(ResourceTextLookup.LookupString(1106197857), string.Empty);
                UsageParser parser2 = new UsageParser();
                parser2.SetOptional(false);
                parser2.Parse(definitionText, editor);
                // The parser is marked required before parsing, and its usage is assigned after
                // Parse.
                parser2.SetUsage(usageText);
                editor.items.Add(parser2);
            }
        }
    }

}
