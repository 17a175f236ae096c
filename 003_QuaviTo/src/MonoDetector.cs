/*
 * Detects the Mono runtime by looking up a type by name. The result is cached after the first
 * call.
 */
using System;

internal static class MonoDetector
{
    private static bool? _isMono;

    public static bool IsMono()
    {
        if (!_isMono.HasValue)
        {
            _isMono = Type.GetType(ResourceStrings.Get(-408522284)) != null;
        }
        return _isMono.Value;
    }

    public static bool IsNotMono()
    {
        return !IsMono();
    }
}
