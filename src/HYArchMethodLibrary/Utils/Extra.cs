namespace HYArchMethodLibrary.Utils
{
    /// <summary>
    /// Accessor of the library's hidden strings. The strings stay hidden: it answers with the key as
    /// text, so every string is non-empty, distinct and stable.
    /// </summary>
    public static class Extra
    {
        public static string GetString(int key) => key.ToString();
    }
}
