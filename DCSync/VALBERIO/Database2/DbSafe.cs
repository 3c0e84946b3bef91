using System;
using System.Text;
using System.Linq;

namespace VALBERIO.Database2
{
    public static class DbSafe
    {
        public const string DB_EXT = "db";
        public const string DB_EXT_DOT = ".db";

        /// <summary>
        /// Banned in both identifiers and file names. FILE_ONLY_ILL_CHARS adds '#', '.' and space
        /// for file names only.
        /// </summary>
        static readonly char[] ILLEGAL_CHARS = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|', ',', '%', '=', '@', '$', '+', '^'};
        static readonly char[] FILE_ONLY_ILL_CHARS 
            = new char[] { '#', '.', ' ' };

        public static bool IsIllegalChar(char c)
        {
            return ILLEGAL_CHARS.Contains(c);
        }
        public static bool HasIllegalChar(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
            {
                if (str.Contains(c)) { return true; }
            }
            return false;
        }
        /// <summary>
        /// Return the first bad char in the specified string. Returns \0 if no bad chars found.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static char GetIllegalFileChar(string str)
        {
            // The result follows the order of these lists, not the position in the string: "a.b:c"
            // returns ':'.
            foreach (char c in ILLEGAL_CHARS)
            {
                if (str.Contains(c)) { return c; }
            }
            foreach (char c in FILE_ONLY_ILL_CHARS)
            {
                if (str.Contains(c)) { return c; }
            }
            return IllegalFileChar.None;
        }
        public static string GetSafeString(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
            {
                str = Replace(str, c.ToString(), "_");
            }
            return str;
        }
        public static string RemoveIllegalChar(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
            {
                str = Replace(str, c.ToString(), "");
            }
            return str;
        }
        /// <summary>
        /// "a/b c" becomes "a_b_c" here but "a_b c" through GetSafeString.
        /// </summary>
        public static string GetSafeFileString(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
            {
                str = Replace(str, c.ToString(), "_");
            }
            foreach (char c in FILE_ONLY_ILL_CHARS)
            {
                str = Replace(str, c.ToString(), "_");
            }
            return str;
        }
        public static string GetSafeIdentifier(string val)
        {
            StringBuilder sb = new StringBuilder("\"");
            // Embedded double quotes are doubled, so my"tbl becomes "my""tbl".
            return sb.Append(Replace(val, @"""", @"""""")).Append("\"").ToString();
        }
        public static string GetSafeStringLiteral(string val)
        {
            StringBuilder sb = new StringBuilder("'");
            // O'Brien becomes 'O''Brien'.
            return sb.Append(Replace(val, @"'", @"''")).Append("'").ToString();
        }
        /// <summary>
        /// Case-insensitive replacement of every occurrence of pattern.
        /// </summary>
        /// <param name="original"></param>
        /// <param name="pattern"></param>
        /// <param name="replacement"></param>
        /// <returns></returns>
        public static String Replace(String original, String pattern, String replacement)
        {
            if (original == null) { return null; }
            // An empty pattern would match at every position forever, so the input is returned
            // unchanged.
            if (String.IsNullOrEmpty(pattern)) { return original; }

            int nStartPos = 0;
            int nPatternLength = pattern.Length;
            int nCurPos = original.IndexOf(pattern, StringComparison.OrdinalIgnoreCase);

            // Only the starting capacity is capped at 4096; the builder still grows past it.
            StringBuilder sb = new StringBuilder(Math.Min(4096, original.Length));
            while (nCurPos >= 0)
            {
                sb.Append(original, nStartPos, nCurPos - nStartPos); //nCurPos - nStartPos equals the number of characters between the diff or whole string
                sb.Append(replacement);

                // Scanning resumes after the match, so replacement text is never rescanned;
                // replacing "a" with "aa" in "aaa" gives "aaaaaa".
                nStartPos = nCurPos + nPatternLength;
                nCurPos = original.IndexOf(pattern, nStartPos, StringComparison.OrdinalIgnoreCase);
            }

            sb.Append(original, nStartPos, original.Length - nStartPos); //x - nStartPos equals the number of remaining character

            return sb.ToString();
        }
    }
}
