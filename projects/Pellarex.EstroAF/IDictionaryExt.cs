using System.Collections.Generic;

internal static class IDictionaryExt
{
    /// <summary>
    /// Set an existing value in dictionary otherwise ignore
    /// </summary>
    /// <param name="instance"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static void SetKeyIfDefined(this IDictionary<string, object> instance, string key, object value)
    {
        // Only keys already present are overwritten; a missing key is ignored, so no entry is ever
        // added.
        if (instance.ContainsKey(key))
        {
            instance[key] = value;
        }
    }
}
