using System;
using System.IO;

namespace VALBERIO.Sys
{
    public static class CEIO
    {
        /// <summary>
        /// get file name without extension from str which is a file name or a full path
        /// </summary>
        public static string GetFileNameWithoutExtension(string str)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            
            //find file name from full path
            str = Path.GetFileName(str);

            //find extension ('.' as a hint) from file name
            int idx = str.LastIndexOf('.');
            // A dot at position 0 is left to Path's own handling. For example, "C:\data\a.b.txt"
            // returns "a.b".
            if (idx > 0)
            {
                //remove extension
                return str.Substring(0, idx);
            }
            else
            {
                //no extension
                return Path.GetFileNameWithoutExtension(str);
            }
        }
    }
}
