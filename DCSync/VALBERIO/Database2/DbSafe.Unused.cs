using System;
using System.Text;
using System.Linq;

namespace VALBERIO.Database2
{
    /// <summary>
    /// A static class containing functions for querying or creating safe database 
    /// objects (tables and columns).
    /// </summary>
    public static class DbSafe
    {
        // fields
        static readonly char[] illegalDbChars = { '\\', '/', ':', '*', '?', '\"', '<', '>', '|', ',', '%', '=', '@', '$', '+', '^' };
        /// <summary>
        /// These are checked only for file names, after the SQL set, so GetIllegalFileChar reports
        /// an SQL character first when both occur.
        /// </summary>
        static readonly char[] illegalFileChars = { '#', '.', ' ' }; // ^ <- Illegal SQL chars also illegal file name chars

        public static bool IsIllegalChar(char c)
        {
            return illegalDbChars.Contains(c);
        }

        public static bool HasIllegalChar(string str)
        {
            foreach (char c in illegalDbChars)
            {
                if (str.Contains(c))
                {
                    return true;
                }
            }

            return false;
        }

        public static char GetIllegalFileChar(string str)
        {
            foreach (char c in illegalDbChars)
            {
                if (str.Contains(c))
                {
                    return c;
                }
            }
            foreach (char c in illegalFileChars)
            {
                if (str.Contains(c))
                {
                    return c;
                }
            }

            // char.MinValue means no illegal character was found.
            return char.MinValue;
        }

        public static string GetSafeString(string str)
        {
            foreach (char c in illegalDbChars)
            {
                // Each illegal character becomes one underscore, so the length is kept; for
                // example "a/b:c" becomes "a_b_c".
                str = Replace(str, c.ToString(), "_");
            }

            return str;
        }

        /// <summary>
        /// This function removes all illegal sql chars.
        /// </summary>
        public static string RemoveIllegalChar(string str)
        {
            foreach (char c in illegalDbChars)
            {
                str = Replace(str, c.ToString(), string.Empty);
            }

            return str;
        }

        /// <summary>
        /// This function replaces all illegal sql and file name characters in the string str with underscore
        /// characters. This function does not guarantee a unique return value!
        /// </summary>
        /// <param name="str"></param>
        /// <returns>Returns a safe representation of str, or null if str is null.</returns>
        public static string GetSafeFileString(string str)
        {
            foreach (char c in illegalDbChars)
            {
                str = Replace(str, c.ToString(), "_");
            }
            foreach (char c in illegalFileChars)
            {
                str = Replace(str, c.ToString(), "_");
            }

            return str;
        }

        /// <summary>
        /// Wraps the value in double quotes and doubles inner quotes, so my"tab becomes "my""tab"
        /// and stays a single identifier.
        /// </summary>
        public static string GetSafeIdentifier(string val)
        {
            StringBuilder sb = new StringBuilder("\"");
            return sb.Append(Replace(val, "\"", "\"\"")).Append('\"').ToString();
        }

        /// <summary>
        /// Same quoting for a string literal: O'Neil becomes 'O''Neil'.
        /// </summary>
        public static string GetSafeStringLiteral(string val)
        {
            StringBuilder sb = new StringBuilder("'");
            return sb.Append(Replace(val, "'", "''")).Append('\'').ToString();
        }

        /// <summary>
        /// Returns a new string in which all instances (if any) of pattern in the 
        /// original string are replaced with the replacement string.<br></br>
        /// * The search is case-insensitive.
        /// </summary>
        public static string Replace(string original, string pattern, string replacement)
        {
            // A null input returns null, and an empty pattern returns the input unchanged; an
            // empty pattern would otherwise match at every position and never advance.
            if (original == null)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(pattern))
            {
                return original;
            }

            int orgOffset = 0;
            int count = pattern.Length;

            int found = original.IndexOf(pattern, StringComparison.OrdinalIgnoreCase);
            // The capacity is only a starting size, capped at 4096, and the builder grows as
            // needed.
            StringBuilder sb = new StringBuilder(Math.Min(4096, original.Length));

            while (found >= 0)
            {
                sb.Append(original, orgOffset, found - orgOffset);
                sb.Append(replacement);

                // The search restarts after the whole match, so replacements are never rescanned;
                // replacing "a" with "aa" in "aa" gives "aaaa", not an endless loop.
                orgOffset = found + count;
                found = original.IndexOf(pattern, orgOffset, StringComparison.OrdinalIgnoreCase);
            }

            // Copies the tail after the last match, or the whole string when there was no match.
            sb.Append(original, orgOffset, original.Length - orgOffset);

            return sb.ToString();
        }
    }
}
