public static class StringExtensions
{
    /// <summary>
    /// The text after the first separator, e.g. "a|b|c".After("|") gives "b|c"; "" without one.
    /// </summary>
    public static string After(this string text, string separator)
    {
        var index = text.IndexOf(separator);
        return index < 0 ? "" : text.Substring(index + separator.Length);
    }

    /// <summary>
    /// The text after the last separator, e.g. "a|b|c".AfterLast("|") gives "c"; "" without one.
    /// </summary>
    public static string AfterLast(this string text, string separator)
    {
        var index = text.LastIndexOf(separator);
        return index < 0 ? "" : text.Substring(index + separator.Length);
    }
}
