using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// String helpers of the parsers: Between (also called Take, ExtractBetween and StringCut) cuts
/// the text after a start marker up to an end marker; a null or empty start means the beginning,
/// a null end, or an end that is not found, means the end of the text; a missing start gives "".
/// </summary>
internal static partial class ControlHelper
{
    internal static string Between(string s, string start, string end)
    {
        return Between(ref s, start, end, false, false);
    }

    /// <summary>
    /// With withMarkers set the result keeps both markers; with cut set, s keeps only the text
    /// after the end marker.
    /// </summary>
    internal static string Between(ref string s, string start, string end, bool withMarkers, bool cut)
    {
        if (s == null)
            return string.Empty;
        int from = string.IsNullOrEmpty(start) ? 0 : s.IndexOf(start, StringComparison.Ordinal);
        if (from < 0)
            return string.Empty;
        int begin = from + (start ?? string.Empty).Length;
        int stop = string.IsNullOrEmpty(end) ? -1 : s.IndexOf(end, begin, StringComparison.Ordinal);
        int after = stop < 0 ? s.Length : stop + end.Length;
        string result = withMarkers ? s.Substring(from, after - from) : s.Substring(begin, (stop < 0 ? s.Length : stop) - begin);
        if (cut)
            s = s.Substring(after);
        return result;
    }

    /// <summary>
    /// Between whose end marker, with lastEnd set, is the last one in the text.
    /// </summary>
    internal static string Between(string s, string start, string end, bool lastEnd)
    {
        int stop = lastEnd && s != null ? s.LastIndexOf(end, StringComparison.Ordinal) : -1;
        return stop < 0 ? Between(s, start, end) : Between(s.Substring(0, stop), start, (string)null);
    }

    internal static string Take(string s, string start, string end) { return Between(s, start, end); }
    internal static string StringCut(string s, string start, string end) { return Between(s, start, end); }

    /// <summary>
    /// Between with the first of several end markers that occurs after the start.
    /// </summary>
    internal static string Take(string s, string start, string[] ends)
    {
        string best = Between(s, start, (string)null);
        foreach (var end in ends)
        {
            string part = Between(s, start, end);
            if (part.Length < best.Length)
                best = part;
        }
        return best;
    }
    internal static string ExtractBetween(string s, string start, string end) { return Between(s, start, end); }
    internal static string ExtractBetween(ref string s, string start, string end, bool withMarkers, bool cut) { return Between(ref s, start, end, withMarkers, cut); }

    /// <summary>
    /// Position of value in s from startIndex, compared as the StringComparison numbered
    /// comparison; -1 when it is not there.
    /// </summary>
    internal static int Find(string s, string value, int startIndex, int comparison)
    {
        return s.IndexOf(value, startIndex, (StringComparison)comparison);
    }

    /// <summary>
    /// Reports a problem in the trace log and, with the main window on screen, to the user; the caller
    /// goes on.
    /// </summary>
    internal static void LogError(string message)
    {
        Trace.TraceError(message);
        if (MainForm.Instance != null && MainForm.Instance.Visible)
            Logger.Log(message);
    }

    /// <summary>
    /// At most max characters of s.
    /// </summary>
    internal static string LimitText(string s, int max)
    {
        return s.Length > max ? s.Substring(0, max) : s;
    }

    /// <summary>
    /// Reads a decimal written with either ',' or '.' as the decimal separator.
    /// </summary>
    internal static bool TryParseDecimal(string s, out decimal value)
    {
        return decimal.TryParse((s ?? string.Empty).Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// Every unordered choice of k items, in list order: 4 items give 6 pairs.
    /// </summary>
    internal static IEnumerable<IEnumerable<T>> Combinations<T>(IEnumerable<T> items, int k)
    {
        var list = items.ToList();
        if (k == 0)
            return new[] { Enumerable.Empty<T>() };
        return list.SelectMany((item, i) => Combinations(list.Skip(i + 1), k - 1).Select(rest => new[] { item }.Concat(rest)));
    }

    /// <summary>
    /// Text for an exported page: runs of white space become one space, and null becomes "".
    /// </summary>
    internal static string Normalize(string s)
    {
        return s == null ? string.Empty : Regex.Replace(s, @"\s+", " ").Trim();
    }
}
