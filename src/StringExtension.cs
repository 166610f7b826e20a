using System;

public static class StringExtension
{
    public static bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    // Keeps the text up to and with the first match: "demoooo" and "o" give "demo".
    public static string RemoveEverythingAfterFirst(this string value, string match)
    {
        int index = value.IndexOf(match, StringComparison.Ordinal);
        return index < 0 ? value : value.Substring(0, index + match.Length);
    }
}
