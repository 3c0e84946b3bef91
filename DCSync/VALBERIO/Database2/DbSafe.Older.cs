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
        /// Characters in this set are rejected in both names and file names. Percent, '@', '$' and
        /// '+' are included along with the path characters.
        /// </summary>
        readonly static char[] ILLEGAL_CHARS      = new char[] { '\\', '/', ':', '*', '?', '\"', '<', '>', '|', ',', '%', '=', '@', '$', '+', '^' };
        /// <summary>
        /// These characters are rejected only in file names, so a file name cannot carry its own
        /// extension or spaces.
        /// </summary>
        readonly static char[] FILE_ONLY_ILL_CHARS = new char[] { '#', '.', ' ' };

        public static bool IsIllegalChar(char c)
        {
            return ILLEGAL_CHARS.Contains(c);
        }

        public static bool HasIllegalChar(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
                if (str.Contains(c))
                    return true;
            return false;
        }

        public static char GetIllegalFileChar(string str)
        {
            // The first illegal character found in the list order is returned. Zero means none was
            // found, and a null string throws.
            foreach (char c in ILLEGAL_CHARS)
                if (str.Contains(c))
                    return c;
            foreach (char c in FILE_ONLY_ILL_CHARS)
                if (str.Contains(c))
                    return c;
            return (char)0;
        }

        public static string GetSafeString(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
                str = Replace(str, c.ToString(), "_");
            return str;
        }
        public static string RemoveIllegalChar(string str)
        {
            foreach (var c in ILLEGAL_CHARS)
                str = Replace(str, c.ToString(), "");
            return str; 
        }

        public static string GetSafeFileString(string str)
        {
            foreach (char c in ILLEGAL_CHARS)
                str = Replace(str, c.ToString(), "_");
            foreach (char c in FILE_ONLY_ILL_CHARS)
                str = Replace(str, c.ToString(), "_");
            return str;
        }

        public static string GetSafeIdentifier(string val)
        {
            // An embedded double quote is doubled and the whole value is wrapped in double quotes,
            // so a"b becomes "a""b".
            var sb = new StringBuilder("\"");
            return sb.Append(Replace(val, "\"", "\"\"")).Append("\"").ToString();
        }
        public static string GetSafeStringLiteral(string val)
        {
            var sb = new StringBuilder("'");
            return sb.Append(Replace(val, "'", "''")).Append("'").ToString();
        }

        public static string Replace(string original, string pattern, string replacement)
        {
            if (original == null)
                return null;
            if (string.IsNullOrEmpty(pattern))
                return original;
            int startIndex = 0;
            int pLen = pattern.Length; 
            // Matching ignores case. This does not matter for the single symbol characters used
            // above, but it does for other patterns.
            int posCurrent = original.IndexOf(pattern, StringComparison.OrdinalIgnoreCase); 
            StringBuilder sb = new StringBuilder(Math.Min(4096, original.Length));
            while (posCurrent >= 0)
            {
                if (posCurrent > startIndex)
                    sb.Append(original, startIndex, posCurrent - startIndex);
                sb.Append(replacement);
                // The search resumes after the replaced text, so a replacement that contains the
                // pattern is never scanned again.
                startIndex = posCurrent + pLen;
                posCurrent = original.IndexOf(pattern, startIndex, StringComparison.OrdinalIgnoreCase);
            }
            if (startIndex < original.Length)
                sb.Append(original, startIndex, original.Length - startIndex);
            return sb.ToString();
        }
    }
}
