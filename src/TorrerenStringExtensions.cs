using System;

public static class TorrerenStringExtensions
{
    /// <summary>
    /// The enum member named by value (case ignored), or defaultValue when none is.
    /// </summary>
    public static T ToEnum<T>(string value, T defaultValue) where T : struct
    {
        T result;
        return !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result)
            ? result
            : defaultValue;
    }
}
