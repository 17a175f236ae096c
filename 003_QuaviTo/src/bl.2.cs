/*
 * Declares shared types: a selection flag contract, a selection-change delegate carrying a
 * ControlHolder, two parameter enumerations with identical members and values, the build modes the
 * main form checks, and a static string-to-int table.
 */
using System;
using System.Collections.Generic;

public interface ISelectable {
    bool IsSelected { get; set; }
}

public delegate void SelectionChangedHandler(object sender, ControlHolder eventArgs);

public enum ParameterType {
    OptionHardcoded = 0,
    Text = 1,
    Decimal = 2,
    Decimal_plus_80h = 3,
    Decimal_with_format = 4,
    Option = 5,
    Flags = 6,
    DateTime = 7,
}

internal enum BuildMode {
    Normal = 0,
    Design = 1,
    Generated = 2,
}

public enum ParameterKind {
    OptionHardcoded = 0,
    Text = 1,
    Decimal = 2,
    Decimal_plus_80h = 3,
    Decimal_with_format = 4,
    Option = 5,
    Flags = 6,
    DateTime = 7,
}

internal sealed class LookupTable {
    internal static Dictionary<string, int> Entries;
}
