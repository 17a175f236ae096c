using System;

internal static class RuntimeCheck
{
    private static bool? isApiPpInvoke = null;

    /// <summary>
    /// True si le type recherché est disponible.
    /// </summary>
    /// <returns></returns>
    public static bool IsTypePresent()
    {
        // The lookup runs once and the result is kept for the life of the process. This overload
        // of Type.GetType returns null rather than throwing when the type is not found.
        if (!isApiPpInvoke.HasValue)
        {
            isApiPpInvoke = (Type.GetType(ResourceTextLookup.LookupString(1106204245)) != null);
        }
        return isApiPpInvoke.Value;
    }

    /// <summary>
    /// True si le type recherché est absent.
    /// </summary>
    /// <returns></returns>
    public static bool IsTypeAbsent()
    {
        return !IsTypePresent();
    }
}
