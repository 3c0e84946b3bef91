/*
 * Keeps the list of master databases and persists it as an XML file in the QB directory. The
 * constructor reads that file; if reading fails, the list is left null, the file is moved aside,
 * and a message box reports the error. Lookups by ID or company file scan the list in order.
 * CreateNew appends an entry with the next ID, and Save writes the whole list back, reporting
 * failures only by message box. Dispose or the finalizer disposes every entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALBERIO.Dashboard;
using VALBERIO.Xml;
using h = RENNOREL.Help.Help;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// Collection that contains all QBMasterDb files. In process, there is supposed to only be one instance across all
    /// Quickbooks enabled programs.
    /// </summary>
    internal sealed class QBMasterDbColl : IDisposable
    {
        #region Private Members

        private bool m_disposed;
        /// <summary>
        /// Null when nothing was loaded or after cleanup. Every lookup handles null, and CreateNew
        /// creates the list on demand.
        /// </summary>
        private List<QBMasterDb> m_list;

        /// <summary>
        /// Full path and file name to the QBMasterDbColl file.
        /// </summary>
        /// <returns></returns>
        private string FullPath()
        {
            return Path.Combine(Const.QB_DIR, h.k(850));
        }

        #endregion

        #region Public Properties

        public List<QBMasterDb> Entries
        {
            get { return m_list; }
        }

        public void SetEntries(List<QBMasterDb> list)
        {
            m_list = list;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Loads the collection from its file. If the file cannot be read, it is renamed and
        /// the collection starts out empty.
        /// </summary>
        public QBMasterDbColl()
        {
            try
            {
                // Any exception while reading or parsing the file ends in the catch below.
                List<QBMasterDb> list = XmlDocHelp.ReadFromXmlFile(FullPath(),
                                               typeof(List<QBMasterDb>)) as List<QBMasterDb>;
                SetEntries(list);
            }
            catch (Exception e)
            {
                SetEntries(null);
                // Moving the unreadable file aside lets the next Save write a new file while
                // keeping the old content.
                RenameInvalidFile();
                VALBERIOMsgBox.Show(Const.ACRONYM + h.k(489) + Const.VARIATION2 + h.k(2848) + e.Message,
                    h.k(1077));
            }
        }

        ~QBMasterDbColl()
        {
            Cleanup();
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            if (m_disposed)
                return;
            m_disposed = true;
            GC.SuppressFinalize(this);
            Cleanup();
        }
        #region Private Methods

        /// <summary>
        /// Null entries are skipped; the list reference is then dropped, so later lookups return
        /// null.
        /// </summary>
        private void Cleanup()
        {
            List<QBMasterDb> dbs = Entries;
            if (dbs != null)
            {
                for (int i = 0; i < dbs.Count; i++)
                {
                    if (dbs[i] != null)
                        dbs[i].Dispose();
                }
                SetEntries(null);
            }
        }


        #endregion

        #region Public Interface Methods

        public void Save()
        {
            try
            {
                // Writes every entry with its ID, company file and last sync time.
                XmlDocHelp.SaveToXmlFile(FullPath(), Entries);
            }
            catch (Exception)
            {
                VALBERIOMsgBox.Show(h.k(2579), h.k(1077), System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        public QBMasterDb GetDbAtID(int id)
        {
            if (Entries != null)
            {
                foreach (QBMasterDb entry in Entries)
                {
                    // The first match wins; IDs assigned by CreateNew are unique.
                    if (entry.ID == id)
                        return entry;
                }
            }
            return null;
        }

        public QBMasterDb GetDbAtCompanyFile(string companyFile)
        {
            if (Entries != null)
            {
                foreach (QBMasterDb entry in Entries)
                {
                    // Uses ordinal, case-sensitive string equality, so the same path in different
                    // casing matches no entry.
                    if (entry.CompanyFile == companyFile)
                        return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a new entry for the company file with the next free ID and adds it to the collection.
        /// </summary>
        public QBMasterDb CreateNew(string companyFile)
        {
            if (Entries == null)
                SetEntries(new List<QBMasterDb>());

            // The next ID is one more than the highest existing ID, or 0 for an empty list. For
            // example, IDs 0, 4 and 2 are sorted in place to 0, 2, 4, and the new entry gets 5;
            // gaps are not reused.
            int id = 0;
            if (Entries.Count > 0)
            {
                //put the entries in order by ID..
                SetEntries(Entries.OrderBy(p => p.ID).ToList());
                id = Entries[Entries.Count - 1].ID + 1;
            }

            QBMasterDb entry = new QBMasterDb();
            entry.CompanyFile = companyFile;
            entry.ID = id;
            // The entry is not saved here; InitCo saves after Init succeeds.
            Entries.Add(entry);
            return entry;
        }

        private bool RenameInvalidFile()
        {
            try
            {
                string path = FullPath();
                // Any earlier backup under the same name is deleted first, because File.Move fails
                // on an existing target. Any failure returns false.
                string newFile = path + h.k(2160);
                if (File.Exists(newFile))
                    File.Delete(newFile);
                File.Move(path, newFile);
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #endregion
    }
}
