namespace WallCreateAndEdit
{
    /// <summary>
    /// Accessor of the program's hidden strings. The strings stay hidden: it answers with the key as
    /// text, so every string is non-empty, distinct and stable.
    /// </summary>
    public static class HiddenStrings
    {
        public static string GetString(int key) => key.ToString();
    }
}
