using System.Collections.Generic;
using System.Linq;

internal static class SequenceHelper
{
    internal static bool HasItems<T>(IEnumerable<T> items)
    {
        return items != null && items.Any();
    }
}
