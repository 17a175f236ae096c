/*
 * Holds one shared, process-wide map from string names to integer codes.
 */
using System.Collections.Generic;

internal sealed class Lookups
{
    /// <summary>
    /// Has no initializer, so it stays null until something assigns it.
    /// </summary>
    internal static Dictionary<string, int> NameCodes;
}
