/*
 * Keeps the list of data files in an output folder, with a row count and modification date for
 * each, in a small XML file named by FILENAME. LoadFromPath reads it and remembers the path, and
 * Save writes back to that same path, so an instance must come from LoadFromPath before Save is
 * called. SetRowCount, DeleteFile and getFile find entries by file name.
 */
using System;
using System.Collections.Generic;
using VALBERIO.Xml.Serialize;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using VALBERIO.Database2;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Data file "Output" folder contains the data files for that particular dll.
    /// This file represents the list of data files in that directory.
    /// </summary>
    [XmlRoot("dfi")]
    public class DataFileXML
    {
        public const string FILENAME = "valberioDF.xml";
        private string _lastLoadedFilename = null;
        private List<DataFile> _files = null;

        #region Properties
        [XmlArray("dfs")]
        [XmlArrayItem("df")]
        public List<DataFile> Files
        {
            get
            {
                if (_files == null)
                    _files = new List<DataFile>();
                return _files;
            }
            set { _files = value; }
        } 
        #endregion

        #region Load

        /// <summary>
        /// Any failure, such as a missing or unreadable file, yields null rather than an exception,
        /// so callers must check the result.
        /// </summary>
        public static DataFileXML LoadFromPath(string pathOnly)
        {
            try
            {
                string filename = Path.Combine(pathOnly, FILENAME);
                DataFileXML d = SerializeHelp.Deserialize<DataFileXML>(filename);
                d._lastLoadedFilename = filename;
                return d;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Save()
        {
            SerializeHelp.Serialize(_lastLoadedFilename, this, false);
        }

        #endregion

        #region Help

        /// <summary>
        /// Updates the first entry whose name matches exactly, case included, or else appends a new
        /// one whose ModifiedDate keeps DateTime's default. The Files getter in the loop creates
        /// the list, which is why _files can be used directly afterwards.
        /// </summary>
        public void SetRowCount(string dbFile, int rows)
        {
            foreach (DataFile item in Files)
                if (item.Filename == dbFile)
                {
                    item.Rows = rows;
                    return;
                }

            DataFile newFile = new DataFile();
            newFile.Filename = dbFile;
            newFile.Rows = rows;
            _files.Add(newFile);
        }

        /// <summary>
        /// Removes only the first exact, case-sensitive match, unlike getFile, which ignores case.
        /// </summary>
        public void DeleteFile(string dbFile)
        {
            for (int i = 0; i < Files.Count; i++)
            {
                if (_files[i].Filename == dbFile)
                {
                    _files.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>Search &lt;Files&gt; for matching file name. Strings compared case-insensitive</summary>
        /// <param name="filename"></param>
        /// <returns>null if not found or list empty</returns>
        public DataFile getFile(string filename)
        {
            foreach (DataFile file in Files)
                if (XVH.EqualsIgnoreCase(file.Filename, filename))
                    return file;
            return null;
        }
        #endregion
    }

    [XmlRoot("df")]
    public class DataFile
    {
        [XmlElement("f")]
        public string Filename { get; set; }
        [XmlElement("r")]
        public int Rows { get; set; }
        [XmlElement("m")]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Two entries are equal when name, row count and modification date all match. GetHashCode
        /// combines the same three values, hashing a null name as an empty string, so equal entries
        /// hash equally.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataFile df = obj as DataFile;
            if (df == null)
                return false;
            return df.Filename == this.Filename && df.Rows == this.Rows && df.ModifiedDate == this.ModifiedDate;
        }

        public override int GetHashCode()
        {
            return (Filename ?? "").GetHashCode() ^ Rows ^ ModifiedDate.GetHashCode();
        }
    }
}
