/*
 * Builds the parameter list of one command. SplitEntries cuts the command's RawOutputFormat into
 * pieces and sends each qualifying piece to Parse. Parse reads a name and a length (Text, Flags,
 * Decimal) or a date pattern, or a hard-coded option, from the piece. It then looks up the
 * matching description in RawComments to refine the kind and collect option values. Any failure
 * leaves a usable field: it is marked optional and given a length of 6.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

public sealed class FieldDefinition
{
    public List<Pair<string, string>> Options = new List<Pair<string, string>>();
    public List<FlagDefinition> Subfields = new List<FlagDefinition>();

    public FieldDefinition()
    {
        Label2 = string.Empty;
    }

    public string Title2 { get; set; }
    public int Index2 { get; set; }
    public int Count2 { get; set; }
    public string Format2 { get; set; }
    public string Prefix2 { get; set; }
    public string Pattern2 { get; set; }
    public bool IsRequired2 { get; set; }
    public ParameterKind Kind2 { get; set; }
    public string Label2 { get; set; }
    public bool IsOptional2 { get; set; }

    /// <summary>
    /// Defaults before parsing: Text kind, Count 10, Index 10. These hold for a piece that matches
    /// none of the branches below.
    /// </summary>
    private void Parse(string text, CommandContext command)
    {
        Title2 = text;
        Kind2 = ParameterKind.Text;
        Count2 = 10;
        Index2 = 10;
        try
        {
            var cleaned = Regex.Replace(text, ResourceStrings.Get(-408492626), ResourceStrings.Get(-408492671));
            if (cleaned.IndexOfAny(new[] { '[', '\'', '"' }) < 0)
            {
                CollectionHelpers.NotParsedError(ResourceStrings.Get(-408492663));
            }
            // A piece that contains the quote marker is a hard-coded option. Label2 is the text
            // between the first two markers, Count and Index become 1, and the method returns
            // before any description lookup.
            if (cleaned.Contains(ResourceStrings.Get(-408492671)))
            {
                Title2 = cleaned;
                Index2 = Count2 = 1;
                Label2 = CollectionHelpers.Query(cleaned, ResourceStrings.Get(-408492671), ResourceStrings.Get(-408492671)).Trim();
                Kind2 = ParameterKind.OptionHardcoded;
                Title2 = CollectionHelpers.Query(Title2, null, ResourceStrings.Get(-408492955)).Trim().Replace(ResourceStrings.Get(-408492671), string.Empty);
                return;
            }
            if (cleaned.Contains(ResourceStrings.Get(-408492955)))
            {
                Title2 = CollectionHelpers.Query(cleaned, null, ResourceStrings.Get(-408492955)).Trim();
                var lengthPart = CollectionHelpers.Query(cleaned, ResourceStrings.Get(-408492955), ResourceStrings.Get(-408492947));
                // Without the length separator the length is one number, for example "8" gives
                // Count = Index = 8; two keywords stand for 64. With the separator, Count and
                // Index come from its two sides: "10<sep>2" gives Count 10 and Index 2.
                if (!lengthPart.Contains(ResourceStrings.Get(-408492971)))
                {
                    Kind2 = ParameterKind.Text;
                    if (Title2.ToLowerInvariant().StartsWith(ResourceStrings.Get(-408492964)))
                    {
                        Kind2 = ParameterKind.Flags;
                    }
                    lengthPart = lengthPart.ToLower().Trim();
                    if (lengthPart.Contains(ResourceStrings.Get(-408492984)) || lengthPart.Contains(ResourceStrings.Get(-408492997)))
                    {
                        Count2 = Index2 = 64;
                    }
                    else
                    {
                        Count2 = Index2 = int.Parse(lengthPart.Trim());
                    }
                }
                else
                {
                    Kind2 = ParameterKind.Decimal;
                    var parts = lengthPart.Split(new[] { ResourceStrings.Get(-408492971) }, StringSplitOptions.RemoveEmptyEntries);
                    Count2 = int.Parse(parts[0]);
                    Index2 = int.Parse(parts[1]);
                }
            }
            else if (cleaned.Contains(ResourceStrings.Get(-408489156)))
            {
                Kind2 = ParameterKind.DateTime;
                Title2 = CollectionHelpers.Query(cleaned, null, ResourceStrings.Get(-408489156)).Trim();
                Pattern2 = CollectionHelpers.Query(cleaned, ResourceStrings.Get(-408489156), ResourceStrings.Get(-408489156));
                // Converts the manual's letters to .NET custom format letters. Example: "DD-mm-YY
                // hh:mm:SS" becomes "dd-MM-yy HH:MM:ss". Every M after the second is then turned
                // back to m, giving "dd-MM-yy HH:mm:ss". Without a day or year part the m letters
                // stay minutes: "hh:mm:SS" becomes "HH:mm:ss".
                Pattern2 = Pattern2.Replace('D', 'd');
                Pattern2 = Pattern2.Replace('Y', 'y');
                Pattern2 = Pattern2.Replace('h', 'H');
                Pattern2 = Pattern2.Replace('S', 's');
                if (Pattern2.IndexOfAny(new[] { 'd', 'y' }) >= 0)
                    Pattern2 = Pattern2.Replace('m', 'M');
                var chars = Pattern2.ToCharArray();
                if (chars.Count(ch => ch == 'M') > 2)
                {
                    var monthCount = 0;
                    for (var i = 0; i < chars.Length; i++)
                    {
                        if (chars[i] == 'M')
                        {
                            if (++monthCount > 2)
                            {
                                chars[i] = 'm';
                            }
                        }
                    }
                    Pattern2 = new string(chars);
                }
                IsRequired2 = !Pattern2.Contains(ResourceStrings.Get(-408489286));
            }

            var body = command.RawComments;
            // Finds the description line that starts on a new line with the field title; body is
            // passed by ref. The first line found is kept in format, and later checks rely on it.
            Format2 = CollectionHelpers.Query(ref body, ResourceStrings.Get(-408493051) + Title2, ResourceStrings.Get(-408493051), true, true);
            var format = Format2;
            var rest = body;
            // Appends up to 20 following lines as continuations. It stops at an empty line, a line
            // starting with a keyword, a line whose first chunk (more than 2 characters,
            // capitalised) names another field of the output format, or a line of more than 10
            // characters that Format2 already ends with.
            for (var i = 0; i < 20; i++)
            {
                var subFeature = CollectionHelpers.Query(ref rest, string.Empty, ResourceStrings.Get(-408493051), true, true);
                if (string.IsNullOrEmpty(subFeature))
                {
                    break;
                }
                var firstChunk = CollectionHelpers.Query(subFeature, null, ResourceStrings.Get(-408489140)).Trim();
                if (firstChunk.ToLowerInvariant().StartsWith(ResourceStrings.Get(-408493043)) ||
                    firstChunk.Trim().Length > 2 && char.IsUpper(firstChunk[0]) && command.RawOutputFormat.Contains(firstChunk) ||
                    subFeature.Length > 10 && Format2.EndsWith(subFeature))
                {
                    break;
                }
                Format2 = Format2 + subFeature;
            }
            Format2 = Format2.Trim();
            // No description line and an unmarked command: the field is treated as optional and
            // this is logged.
            if (string.IsNullOrEmpty(format) && !command.IsMarked)
            {
                IsOptional2 = true;
                command.LogInference(ResourceStrings.Get(-408522254) + Title2, ResourceStrings.Get(-408492847));
            }
            if (!string.IsNullOrEmpty(format))
            {
                // Either of two markers makes the field a Decimal_plus_80h with Index 2. Otherwise
                // a format marker gives Decimal_with_format, and Prefix2 becomes the marker plus
                // the rest of the line with '#' turned into '0', for example "#.##" becomes
                // "0.00".
                if (format.Contains(ResourceStrings.Get(-408492853)) || format.Contains(ResourceStrings.Get(-408492876)))
                {
                    Kind2 = ParameterKind.Decimal_plus_80h;
                    Index2 = 2;
                }
                else if (format.Contains(ResourceStrings.Get(-408492896)))
                {
                    Kind2 = ParameterKind.Decimal_with_format;
                    Prefix2 = (ResourceStrings.Get(-408492896) + CollectionHelpers.Query(format, ResourceStrings.Get(-408492896), ResourceStrings.Get(-408493051))).Replace('#', '0').Trim();
                }
            }
            if (!string.IsNullOrEmpty(Format2))
            {
                // Keeps only the text after the title in the stored description.
                Format2 = CollectionHelpers.Query(Format2, Title2, (string)null);
            }
            // For flags, the leading lines that start with the flag marker are consumed from body.
            // Their content is not stored.
            if (Kind2 == ParameterKind.Flags)
            {
                Label2 = ResourceStrings.Get(-408492910);
                while (true)
                {
                    body = body.TrimStart();
                    if (!body.StartsWith(ResourceStrings.Get(-408492902))) break;
                    CollectionHelpers.Query(ref body, ResourceStrings.Get(-408492922), ResourceStrings.Get(-408493051), false, true);
                }
            }
            else
            {
                while (true)
                {
                    body = body.TrimStart();
                    if (!body.StartsWith(ResourceStrings.Get(-408493013))) break;
                    var option = CollectionHelpers.Query(ref body, ResourceStrings.Get(-408493013), ResourceStrings.Get(-408493051), false, true);
                    Kind2 = ParameterKind.Option;
                    // Each option line changes the kind to Option and is split on '-' into key and
                    // text. With three parts, the key becomes the option marker and the text comes
                    // from the third part. The key is cleaned by a regex before the pair is added.
                    var mark = option.Split(new char[] { '-' });
                    if (mark.Length == 3)
                    {
                        mark[0] = ResourceStrings.Get(-408493013);
                        mark[1] = mark[2];
                    }
                    mark[0] = Regex.Replace(mark[0], ResourceStrings.Get(-408491219), string.Empty);
                    Options.Add(Pairs.Create(mark[0], mark[1].Trim()));
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception marks the field optional, logs it under its title, and sets Count and
            // Index to 6.
            IsOptional2 = true;
            command.LogInference(ResourceStrings.Get(-408522266) + Title2, ex.Message);
            Count2 = Index2 = 6;
        }
    }

    internal static void SplitEntries(CommandContext point)
    {
        var body = point.RawOutputFormat;
        // Both markers are removed only when each appears after position 0.
        if (body.IndexOf(ResourceStrings.Get(-408489759)) > 0 && body.IndexOf(ResourceStrings.Get(-408491088)) > 0)
        {
            body = point.RawOutputFormat.Replace(ResourceStrings.Get(-408489759), string.Empty).Replace(ResourceStrings.Get(-408491088), string.Empty);
        }
        var aMicroBodies = body.Split(new string[] { ResourceStrings.Get(-408491130) }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < aMicroBodies.Length; i++)
        {
            var field = new FieldDefinition();
            string microBody = aMicroBodies[i].Trim();
            if (microBody.Length == 0)
            {
                continue;
            }
            // Pieces with two or more '<' log a note, except for command code 117.
            if (microBody.Count(ch => ch == '<') >= 2 && microBody.Count(ch => ch == '<') >= 2 && point.Code != 117)
            {
                point.LogInference(ResourceStrings.Get(-408522254) + microBody, ResourceStrings.Get(-408491400));
            }
            // Only pieces that start with the field marker become fields. They are added to
            // point.Fields in the order they appear in the output format.
            if (microBody.StartsWith(ResourceStrings.Get(-408491408)))
            {
                microBody = Regex.Replace(microBody, ResourceStrings.Get(-408491452), string.Empty);
                field.Parse(microBody, point);
                point.Fields.Add(field);
            }
        }
    }
}
