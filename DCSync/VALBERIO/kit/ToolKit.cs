using System.IO;
using Ionic.Zip;

namespace VALBERIO.kit
{
    /// <summary>
    /// Folder and zip helpers for the suite files (.act archives).
    /// </summary>
    internal static class ToolKit
    {
        public static void CreateDirAsNeeded(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Deletes dir with everything in it and creates it anew.
        /// </summary>
        public static void EmptyDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Unpacks zip into dir, emptied once the zip has been read.
        /// </summary>
        public static void ExtractZip(string zip, string dir)
        {
            using (ZipFile zf = ZipFile.Read(zip))
            {
                EmptyDir(dir);
                zf.ExtractAll(dir, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        /// <summary>
        /// Writes a new zip holding the given files at its top level.
        /// </summary>
        public static void CompressFiles(string[] files, string zip)
        {
            if (File.Exists(zip))
            {
                File.Delete(zip);
            }
            using (ZipFile zf = new ZipFile())
            {
                zf.AddFiles(files, false, string.Empty);
                zf.Save(zip);
            }
        }

        /// <summary>
        /// Writes a new zip holding the contents of dir.
        /// </summary>
        public static void CompressZip(string dir, string zip)
        {
            if (File.Exists(zip))
            {
                File.Delete(zip);
            }
            using (ZipFile zf = new ZipFile())
            {
                zf.AddDirectory(dir, string.Empty);
                zf.Save(zip);
            }
        }
    }
}
