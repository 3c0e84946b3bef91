using System.IO;

namespace VALBERIO.Common
{
    internal static class FileUtility
    {
        /// <summary>Creates the folder and its parents when missing.</summary>
        public static void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(dir);
        }
    }
}
