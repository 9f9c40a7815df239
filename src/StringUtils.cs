public static class StringUtils
{
    /// <summary>
    /// JoinWords("from", "Port", "to", "North") gives "from Port to North".
    /// </summary>
    public static string JoinWords(params string[] words)
    {
        return string.Join(" ", words);
    }
}
