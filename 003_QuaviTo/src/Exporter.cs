using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Contient tous les paramètres du champ.
/// </summary>
public sealed class Exporter
{
    /// <summary>
    /// Texte source du champ.
    /// </summary>
    private string sourceText;

    /// <summary>
    /// Largeur du champ.
    /// </summary>
    private int width;

    /// <summary>
    /// Précision du champ.
    /// </summary>
    private int precision;

    /// <summary>
    /// Phrase descriptive du champ.
    /// </summary>
    private string formatSpec;

    /// <summary>
    /// Complément de format décimal.
    /// </summary>
    private string helpText;

    /// <summary>
    /// Format de date.
    /// </summary>
    private string dateFormat;

    /// <summary>
    /// True si le champ ne contient qu'une date.
    /// </summary>
    private bool dateOnly;

    /// <summary>
    /// Type de ce champ.
    /// </summary>
    private LegacyValueFormat parameterKind;

    /// <summary>
    /// Nom du champ.
    /// </summary>
    private string parameterName;

    /// <summary>
    /// True si le champ est en erreur.
    /// </summary>
    private bool required;

    /// <summary>
    /// Liste des options associées au parsage du champ.
    /// </summary>
    public List<ControlPair<string, string>> Options = new List<ControlPair<string, string>>();

    /// <summary>
    /// Plages de valeurs associées au champ.
    /// </summary>
    public List<ValueRange> Entries = new List<ValueRange>();

    /// <summary>
    /// Only the name is set here, so GetParameterName never returns null on a new instance; the
    /// other string fields stay null and width and precision stay 0 until _RuleCreateField runs.
    /// </summary>
    public Exporter()
    {
        SetParameterName(string.Empty);
    }

    public string GetSourceText()
    {
        return sourceText;
    }

    public void SetSourceText(string value)
    {
        sourceText = value;
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        width = value;
    }

    public int GetPrecision()
    {
        return precision;
    }

    public void SetPrecision(int value)
    {
        precision = value;
    }

    public string GetFormatSpec()
    {
        return formatSpec;
    }

    public void SetFormatSpec(string value)
    {
        formatSpec = value;
    }

    public string GetHelpText()
    {
        return helpText;
    }

    public void SetHelpText(string value)
    {
        helpText = value;
    }

    public string GetDateFormat()
    {
        return dateFormat;
    }

    public void SetDateFormat(string value)
    {
        dateFormat = value;
    }

    public bool IsDateOnly()
    {
        return dateOnly;
    }

    public void SetDateOnly(bool value)
    {
        dateOnly = value;
    }

    public LegacyValueFormat GetParameterKind()
    {
        return parameterKind;
    }

    public void SetParameterKind(LegacyValueFormat value)
    {
        parameterKind = value;
    }

    public string GetParameterName()
    {
        return parameterName;
    }

    public void SetParameterName(string value)
    {
        parameterName = value;
    }

    public bool IsRequired()
    {
        return required;
    }

    public void SetRequired(bool value)
    {
        required = value;
    }

    /// <summary>
    /// Renseigne le champ à partir de sa ligne de définition.
    /// </summary>
    /// <param name="ligne"></param>
    /// <param name="dataparse"></param>
    private void _RuleCreateField(String ligne, ParameterEditor dataparse)
    {
        // These defaults are set before the try, so a line that matches none of the forms below
        // keeps Text kind, width 10 and precision 1.
        SetSourceText(ligne); // sauvegarder la ligne d'origine
        SetParameterKind(LegacyValueFormat.Text); // format text par defaut
        SetPrecision(1);
        SetWidth(10);

        try
        {

            // Every later test reads the normalised text in clean; the raw line survives only as
            // the first source text.
            String clean = System.Text.RegularExpressions.Regex.Replace(ligne, ResourceTextLookup.LookupString(1106197838), ResourceTextLookup.LookupString(1106197857));
            // This only logs; parsing goes on with the same line.
            if (clean.IndexOfAny(new char[] { '[', '\'', '"' }) < 0)
            {
                ControlHelper.LogError(ResourceTextLookup.LookupString(1106197865));
            }


            // This form returns at once, so it never gets a description, is never flagged as
            // required and reads no options.
            if (clean.Contains(ResourceTextLookup.LookupString(1106197857)))
            {
                SetSourceText(clean);
                SetPrecision(1);
                SetWidth(1);
                // typage
                SetParameterName(ControlHelper.ExtractBetween(clean, ResourceTextLookup.LookupString(1106197857), ResourceTextLookup.LookupString(1106197857)).Trim());
                SetParameterKind(LegacyValueFormat.OptionHardcoded);
                // parsage
                SetSourceText(ControlHelper.ExtractBetween(GetSourceText(), (string)null, ResourceTextLookup.LookupString(1106197637)).Trim().Replace(ResourceTextLookup.LookupString(1106197857), string.Empty));
                return;
            }


            if (clean.Contains(ResourceTextLookup.LookupString(1106197637)))
            {
                SetSourceText(ControlHelper.ExtractBetween(clean, (string)null, ResourceTextLookup.LookupString(1106197637)).Trim());
                // The size is read from the text between the two markers; the source text keeps
                // only what comes before the first one.
                String inside = ControlHelper.ExtractBetween(clean, ResourceTextLookup.LookupString(1106197637), ResourceTextLookup.LookupString(1106197645));

                // simple champ, pas de typage
                if (!inside.Contains(ResourceTextLookup.LookupString(1106197685)))
                {
                    SetParameterKind(LegacyValueFormat.Text);

                    // détection des champs FLAGS
                    if (GetSourceText().ToLower().StartsWith(ResourceTextLookup.LookupString(1106197692)))
                    {
                        SetParameterKind(LegacyValueFormat.Flags);
                    }

                    inside = inside.ToLower().Trim();
                    if (inside.Contains(ResourceTextLookup.LookupString(1106197672)) || inside.Contains(ResourceTextLookup.LookupString(1106197723)))
                    {
                        SetWidth(64);
                        SetPrecision(64);
                    }
                    else
                    {
                        // A size that is not an integer throws here, and the catch below flags the
                        // field and sets width and precision to 6.
                        int size = Int32.Parse(inside.Trim());
                        SetWidth(size);
                        SetPrecision(size);
                    }
                }
                else
                {
                    SetParameterKind(LegacyValueFormat.Decimal);
                    string[] infos = inside.Split(new string[] { ResourceTextLookup.LookupString(1106197685) }, StringSplitOptions.RemoveEmptyEntries);
                    // The first part is the precision and the second the width, so parts 2 and 8
                    // give precision 2 and width 8. With fewer than two parts this throws and the
                    // catch handles it.
                    SetPrecision(Int32.Parse(infos[0]));
                    SetWidth(Int32.Parse(infos[1]));
                }
            }

            else

                // définition maniere archaique
                if (clean.Contains(ResourceTextLookup.LookupString(1106193372)))
                {
                    // This is reached only when the size marker is absent; if this marker is
                    // missing too, the field keeps its Text defaults.
                    SetParameterKind(LegacyValueFormat.DateTime);
                    SetSourceText(ControlHelper.ExtractBetween(clean, (string)null, ResourceTextLookup.LookupString(1106193372)).Trim());
                    SetDateFormat(ControlHelper.ExtractBetween(clean, ResourceTextLookup.LookupString(1106193372), ResourceTextLookup.LookupString(1106193372)));

                    // The replacement order matters: with a day or year part 'm' becomes 'M' last,
                    // so every minute and month letter is 'M' until the count below splits them; a
                    // time of day alone keeps its 'm' as minutes.
                    SetDateFormat(GetDateFormat().Replace('D', 'd'));
                    SetDateFormat(GetDateFormat().Replace('Y', 'y'));
                    SetDateFormat(GetDateFormat().Replace('h', 'H'));
                    SetDateFormat(GetDateFormat().Replace('S', 's'));
                    if (GetDateFormat().IndexOfAny(new char[] { 'd', 'y' }) >= 0)
                        SetDateFormat(GetDateFormat().Replace('m', 'M'));

                    // From the third 'M' on, letters go back to minutes. For example "DD/MM/YYYY
                    // hh:mm" becomes "dd/MM/yyyy HH:MM" and then "dd/MM/yyyy HH:mm". With two or
                    // fewer 'M' nothing changes.
                    char[] charSeparators = GetDateFormat().ToCharArray();

                    if (charSeparators.Count(a => a == 'M') > 2)
                    {
                        int cptM = 0;
                        for (int i = 0; i < charSeparators.Length; i++)
                        {
                            if (charSeparators[i] == 'M')
                            {
                                if (++cptM > 2) charSeparators[i] = 'm';
                            }
                        }
                        SetDateFormat(new String(charSeparators));
                    }

                    // This is tested on the normalised format, so the marker must match the case
                    // the replacements above produce.
                    SetDateOnly(!GetDateFormat().Contains(ResourceTextLookup.LookupString(1106192986)));
                }



            // strLine is passed by ref, so the flag and option loops below read whatever this call
            // leaves in it.
            var strLine = dataparse.Tooltip();
            SetFormatSpec(ControlHelper.ExtractBetween(ref strLine, ResourceTextLookup.LookupString(1106197733) + GetSourceText(), ResourceTextLookup.LookupString(1106197733), true, true));
            // The first phrase is kept apart: the required check and the kind tests use it, not
            // the description grown by the loop.
            var originPhrase = GetFormatSpec();
            // The loop reads a copy, so phrases it appends are not taken out of strLine.
            var rtnStrLine = strLine;

            // par sécurité, on limite à 20.
            for (var i = 0; i < 20; i++)
            {
                // At most 20 phrases are appended; any later ones are ignored.
                var phrase = ControlHelper.ExtractBetween(ref rtnStrLine, string.Empty, ResourceTextLookup.LookupString(1106197733), true, true);
                if (string.IsNullOrEmpty(phrase))
                    break;

                // The loop stops on a word with the looked-up prefix, on a capitalised word of
                // three or more letters found in the category text, or on a phrase over 10
                // characters that the description already ends with.
                var mot = ControlHelper.ExtractBetween(phrase, (string)null, ResourceTextLookup.LookupString(1106193324)).Trim();

                // si mot minuscule ou première lettre du mot en majuscule directement stopper
                // ou mot en majuscule reconnu comme un mot a nous (niveau, categorie ...)
                // ou alors reconnu comme une seule phrase.
                if (mot.ToLower().StartsWith(ResourceTextLookup.LookupString(1106197741)) ||
                    (mot.Trim().Length > 2 && Char.IsUpper(mot[0]) && dataparse.Category().Contains(mot)) ||
                    (phrase.Length > 10 && GetFormatSpec().EndsWith(phrase)))
                {
                    break;
                }
                else
                    SetFormatSpec(GetFormatSpec() + phrase);
            }
            SetFormatSpec(GetFormatSpec().Trim());

            // A missing description is an error only for kinds that are not separators. Parsing
            // still goes on afterwards.
            if (String.IsNullOrEmpty(originPhrase) && !dataparse.IsSeparatorKind())
            {
                SetRequired(true);
                dataparse.AppendError(ResourceTextLookup.LookupString(1106204211) + GetSourceText(), ResourceTextLookup.LookupString(1106197553));
            }

            if (!String.IsNullOrEmpty(originPhrase))
            {
                if (originPhrase.Contains(ResourceTextLookup.LookupString(1106197547)) || originPhrase.Contains(ResourceTextLookup.LookupString(1106197588)))
                {
                    // This width of 2 overrides any size read earlier.
                    SetParameterKind(LegacyValueFormat.Decimal_plus_80h);
                    SetWidth(2); // default
                }
                else if (originPhrase.Contains(ResourceTextLookup.LookupString(1106197568)))
                {
                    // The test above wins if both match. In the help text '#' becomes '0'.
                    SetParameterKind(LegacyValueFormat.Decimal_with_format);
                    SetHelpText((ResourceTextLookup.LookupString(1106197568) + ControlHelper.ExtractBetween(originPhrase, ResourceTextLookup.LookupString(1106197568), ResourceTextLookup.LookupString(1106197733))).Replace('#', '0').Trim());
                }
            }

            // valeur du champ par défaut remplie.
            if (!String.IsNullOrEmpty(GetFormatSpec()))
            {
                // This runs after the required check, so that check saw the uncut phrase.
                SetFormatSpec(ControlHelper.ExtractBetween(GetFormatSpec(), GetSourceText(), (string)null));
            }

            // For flag fields the name is replaced and each flag line is read and dropped. The
            // loop stops at the first line that lacks the prefix.
            if (GetParameterKind() == LegacyValueFormat.Flags)
            {
                SetParameterName(ResourceTextLookup.LookupString(1106197618));
                while (true)
                {
                    strLine = strLine.TrimStart();
                    if (!strLine.StartsWith(ResourceTextLookup.LookupString(1106197626)))
                        break;

                    ControlHelper.ExtractBetween(ref strLine, ResourceTextLookup.LookupString(1106197606), ResourceTextLookup.LookupString(1106197733), false, true);
                }
            }
            else
                // options
                while (true)
                {

                    strLine = strLine.TrimStart();
                    if (!strLine.StartsWith(ResourceTextLookup.LookupString(1106197707)))
                        break;

                    // Each option sets the kind to Option, overriding a Decimal or Text kind set
                    // above.
                    var option = ControlHelper.ExtractBetween(ref strLine, ResourceTextLookup.LookupString(1106197707), ResourceTextLookup.LookupString(1106197733), false, true);
                    // seulement option, pas le champ lui meme
                    SetParameterKind(LegacyValueFormat.Option);

                    // With one part, split[1] throws and the catch flags the field. With three
                    // parts, the middle one is dropped. With four or more, only the first two are
                    // used.
                    var split = option.Split('-');
                    if (split.Length == 3)
                    {// hack corrupted
                        split[0] = ResourceTextLookup.LookupString(1106197707);
                        split[1] = split[2];
                    }

                    split[0] = System.Text.RegularExpressions.Regex.Replace(split[0], ResourceTextLookup.LookupString(1106195405), string.Empty);
                    // The key goes first and the label second; ControlPair.ToString returns the
                    // second, so lists show the label.
                    Options.Add(PairFactory.CreatePair(split[0], split[1].Trim()));
                }
        }
        catch (Exception ex)
        {
            // The message uses the source text as it was when the error happened, which may
            // already be cut down. The kind and any options added before the failure are kept.
            SetRequired(true);
            dataparse.AppendError(ResourceTextLookup.LookupString(1106204199) + GetSourceText(), ex.Message);
            SetWidth(6);
            SetPrecision(6);
        }
    }


    /// <summary>
    /// Crée et ajoute les champs pour un parseur donné.
    /// </summary>
    /// <param name="dataparse">Parseur associé au champ.</param>
    internal static void ParseLines(ParameterEditor dataparse)
    {
        var parse = dataparse.Category();

        // IndexOf must be above 0, so a marker at the very start does not count. Both markers are
        // removed only when both are found.
        if (parse.IndexOf(ResourceTextLookup.LookupString(1106192385)) > 0 && parse.IndexOf(ResourceTextLookup.LookupString(1106195280)) > 0)
        {
            parse = dataparse.Category().Replace(ResourceTextLookup.LookupString(1106192385), string.Empty).Replace(ResourceTextLookup.LookupString(1106195280), string.Empty);
        }

        string[] messages = parse.Split(new string[] { ResourceTextLookup.LookupString(1106195302) }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < messages.Length; i++)
        {
            // A new instance is made for every piece, even one that is skipped.
            var champ = new Exporter();
            string ligne = messages[i].Trim();
            if (ligne.Length == 0)
                continue;

            // Lines with two or more '<' are reported unless the kind is 117, but they are still
            // parsed below if they have the prefix.
            if (ligne.Count(c => c == '<') >= 2)
            {
                if (ligne.Count(c => c == '<') >= 2 && dataparse.Kind() != 117)
                {
                    dataparse.AppendError(ResourceTextLookup.LookupString(1106204211) + ligne, ResourceTextLookup.LookupString(1106195096));
                }
            }

            // Only lines with this prefix become fields; others are ignored without any error. A
            // field is added even when parsing recorded an error for it.
            if (ligne.StartsWith(ResourceTextLookup.LookupString(1106195088)))
            {
                ligne = System.Text.RegularExpressions.Regex.Replace(ligne, ResourceTextLookup.LookupString(1106195108), string.Empty);
                champ._RuleCreateField(ligne, dataparse);
                dataparse.subItems.Add(champ);
            }
        }
    }
}
