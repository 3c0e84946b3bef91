namespace VALBERIO.Dashboard.ext
{
    public static class StringExt
    {
        /// <summary>
        /// The text in the user's language. No translation table exists, so the text is returned
        /// as given.
        /// </summary>
        public static string Localize(this string text)
        {
            return text;
        }
    }
}
