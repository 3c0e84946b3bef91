/*
 * Coordinates QuickBooks data access for dashboard apps through one collection of master databases
 * shared by every QB instance. Each constructor creates that collection on first use and counts
 * the instance, and Dispose or the finalizer lowers the count and disposes the collection at zero.
 * Public operations hold the shared lock while InitCo resolves a master database by ID or company
 * file, creating and initializing it if needed. They then attach company info to an app, copy rows
 * into a new SQLite file, or merge an uploaded table as an inventory adjustment. QBCompanyEx
 * carries an app's company info and reports changes to that app.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;
using VALBERIO.Database2;
using VALBERIO.Dashboard;
using VALBERIO.Dashboard.Network;
using VALBERIO.QuickBooks;
using VALBERIO.Xml;
using RALNEZO.QB.QBDbCache;
using h = RENNOREL.Help.Help;
using A = RENNOREL.Help.Const;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// Class that handles all reading and writing of files for the QB business logic.
    /// </summary>
    public class QB : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Guards m_coll and m_openCount across all instances and threads; every public operation
        /// also holds it for its whole run, so calls through any QB instance are serialized.
        /// </summary>
        static object ms_sync = new object();
        /// <summary>
        /// Shared by all instances; null until the first constructor runs and again after the last
        /// instance is cleaned up.
        /// </summary>
        static QBMasterDbColl m_coll;
        /// <summary>
        /// Number of live instances. For example, two constructed and one disposed leaves 1, so the
        /// collection stays open.
        /// </summary>
        static int m_openCount;
        /// <summary>
        /// Keeps a second Dispose from lowering the shared count again for the same instance.
        /// </summary>
        bool m_disposed;

        #endregion

        #region Public Properties


        #endregion

        #region Constructors

        public QB()
        {
            lock (ms_sync)
            {
                if (m_coll == null)
                    m_coll = new QBMasterDbColl();
                m_openCount++;
            }
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose suppresses finalization, so each
        /// instance decrements the count once.
        /// </summary>
        ~QB()
        {
            Cleanup();
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            if (m_disposed) return;
            Cleanup();
            GC.SuppressFinalize(this);
            m_disposed = true;
        }


        #region Private Methods

        /// <summary>
        /// Lowers the count and, at zero or below, disposes the collection, which disposes every
        /// master database in it. The count is then clamped back to 0 so that extra calls cannot
        /// drive it negative.
        /// </summary>
        private void Cleanup()
        {
            lock (ms_sync)
            {
                m_openCount--;
                if (m_openCount <= 0)
                {
                    if (m_coll != null)
                    {
                        m_coll.Dispose();
                        m_coll = null;
                    }
                    m_openCount = 0;
                }
            }
        }

        /// <summary>
        /// Initializes the QB class at the specified company file. 
        /// </summary>
        /// <param name="companyFile">File representing the db to open at.</param>
        /// <returns>The initialized db.</returns>
        private QBMasterDb InitCo(string companyFile)
        {
            // An ID of -1 skips the lookup by ID, so the entry is found or created by company file
            // alone.
            return InitCo(companyFile, -1);
        }

        /// <summary>
        /// Initializes the QB class at the specified id or company file if the company
        /// id is not found.  This function creates files and etc. if they don't already
        /// exist.  This assumes to be called within a lock (<b>ms_sync</b>)
        /// </summary>
        private QBMasterDb InitCo(string companyFile, int id)
        {
            // Lookup order is by ID when it is non-negative, then by company file, then a new
            // entry if the file exists on disk. For example, ID 3 with no matching entry falls
            // back to the path, and an empty path then throws.
            QBMasterDb db = null;
            if (id >= 0)
                db = m_coll.GetDbAtID(id);

            //File could be moved or deleted
            if (db == null)
            {
                // Reached only when the ID lookup failed or was skipped; without a file name there
                // is no other way to locate the entry.
                if (String.IsNullOrEmpty(companyFile))
                    throw new QBResponseException(h.k(1571));
                //File doesnt exist or has been modified

                db = m_coll.GetDbAtCompanyFile(companyFile);
                //Create one
                if (db == null)
                {
                    // A new entry is created only for a company file that exists on disk, so a
                    // wrong path throws instead of adding an entry.
                    if (!File.Exists(companyFile))
                        throw new QBResponseException(h.k(1553) + companyFile + h.k(1589));
                    db = m_coll.CreateNew(companyFile);
                }
            }

            // Init returns true only on its first call for this entry, when it connects, builds
            // the tables and pulls data (possibly updating LastSynced by reference). Only then is
            // the collection saved, which also persists entries just created by CreateNew.
            if (db.Init())
                m_coll.Save();
            return db;
        }

        #endregion

        #region Public Interface Methods

        /// <summary>
        /// Opens QBMaster at the specified company file, creating an entry in the collection if
        /// there is none yet, and assigns the company info to the app.
        /// </summary>
        public void ImportNew(QBAppInfo app, string companyFile)
        {
            // Checked before the lock so an empty path fails with this message rather than with
            // the one InitCo uses for the same case.
            if (String.IsNullOrEmpty(companyFile))
                throw new QBResponseException(h.k(1526));

            lock (ms_sync)
            {
                QBMasterDb db = InitCo(companyFile);
                // The app's company info mirrors the master entry, with LastUpdated taken from
                // LastSynced as set by Init.
                QBCompanyEx info = new QBCompanyEx(app);
                info.CompanyFile = db.CompanyFile;
                info.ID = db.ID;
                info.LastUpdated = db.LastSynced;
                // Starts with only the Read flag set; AddRemoveFlags can change the flags later.
                info.Flags = LookupFlags.Read;
                app.QBCo = info;

                // For inventory adjustment apps, the inventory table's SQLite file is copied into
                // app storage under the same file name, overwriting any earlier copy.
                if (app.QBType == QBAppType.InvAdj)
                {
                    string fileToCopy = db.GetFullFilename(QBTableType.ItemInventory);
                    string filePath = Path.Combine(Const.APP_STORAGE_DIR, Path.GetFileName(fileToCopy));
                    File.Copy(fileToCopy, filePath, true);
                }
            }
        }
        /// <summary>
        /// Creates and initializes a cloud QB file. 
        /// </summary>
        /// <param name="sourceDb">Source (local) SQLite db that holds QB data.</param>
        /// <param name="qbFile">Data file describing the company and the cloud db to initialize.</param>
        public void MakeQBDataFile(SQLiteHandler sourceDb, QBDataFile qbFile)
        {
            lock (ms_sync)
            {
                // Ensures the master entry exists and is initialized; the returned db is not
                // needed because the rows are read from sourceDb.
                InitCo(qbFile.CompanyFile, qbFile.CompanyID);
                SQLiteHandler cloudDB = new SQLiteHandler(qbFile.RealFileName);
                try
                {
                    // Either step failing throws, and the finally block still disposes the cloud
                    // handler.
                    if (!cloudDB.CreateDB(true))
                        throw new ApplicationException(h.k(1583));
                    if (!cloudDB.Open())
                        throw new ApplicationException(h.k(1614));

                    // Create and populate data
                    qbFile.GetTable(cloudDB).CreateTable();

                    // All rows are inserted in one transaction, committed only after the reader is
                    // exhausted. An exception before that skips the commit, and finally disposes
                    // the handler.
                    cloudDB.BeginTrans();
                    using (DbDataReader reader = sourceDb.ExecuteReader(qbFile.GetSelectQuery()))
                    {
                        while (reader.Read())
                            cloudDB.ExecuteNonQuery(qbFile.GetInsertQuery(reader));
                        cloudDB.CommmitAndDisposeTrans();
                    }
                }
                finally
                {
                    cloudDB.Dispose();
                }
            }
        }

        /// <summary>
        /// Merges the packed database into the company's database.
        /// </summary>
        /// <param name="directory">Directory holding the packed file.</param>
        /// <param name="dataFile">Packed file name.</param>
        /// <returns>Success of the merge.</returns>
        public SvrTaskResult Merge(string directory, NetDCDataFile dataFile, ref string msg)
        {
            // dataFile.App must be a QBAppInfo with company info set; its company file and ID
            // select the master database.
            QBAppInfo appInfo = dataFile.App as QBAppInfo;
            QBCompanyEx info = appInfo.QBCo;
            lock (ms_sync)
            {
                // Resolved outside the try, so an InitCo failure propagates to the caller instead
                // of becoming FAILED. On first use this also initializes the db, pulling fresh
                // data before the adjustment.
                QBMasterDb db = InitCo(info.CompanyFile, info.ID);
                try
                {
                    using (DataTable table = VALBERIOSqliteDatabase.GetDataTable(Path.Combine(directory, dataFile.FileName), dataFile.AssociatedApp))
                    {
                        // Null means no table could be read. Zero rows is reported separately and
                        // also flags the data file, so callers can tell an empty upload from a
                        // missing one.
                        if (table == null)
                        {
                            msg = h.k(1647);
                            return SvrTaskResult.FALIED_NO_DATA;
                        }
                        if (table.Rows.Count == 0)
                        {
                            dataFile.NoDataRows = true;
                            msg = h.k(1712);
                            return SvrTaskResult.NO_DATA_ROWS;
                        }
                        // Only inventory adjustment apps can be merged; other types throw, and the
                        // catch below turns that into FAILED.
                        switch (appInfo.QBType)
                        {                            
                            case QBAppType.InvAdj:
                                string accountName = dataFile.AssociatedApp;
                                db.DoInventoryAdjust(accountName, table);
                                break;
                            default:
                                throw new QBResponseException(h.k(1753));
                        }
                        return SvrTaskResult.SUCCESSFUL;
                    }
                }
                catch(Exception ex)
                {
                    msg = ex.Message;
                    return SvrTaskResult.FAILED;
                }
            }
       }

        #endregion

        #endregion
    }

    /// <summary>
    /// Company info owned by a QBAppInfo, linked back to that app so changes can be reported to it.
    /// </summary>
    public class QBCompanyEx : QBCompany
    {
        #region Private Members

        private QBAppInfo m_parent;

        #endregion

        #region Public Properties

        public QBAppInfo Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        #endregion

        #region Constructors

        public QBCompanyEx()
        {
        }

        public QBCompanyEx(QBAppInfo app)
        {
            Parent = app;
        }

        #endregion

        #region Methods

        #region Private Methods
        #endregion

        #region Public Interface Methods

        /// <summary>
        /// Sets or clears only the given bits. For example, with Flags = Read and add = false,
        /// passing Read leaves Flags without Read and leaves other bits unchanged.
        /// </summary>
        public void AddRemoveFlags(LookupFlags flags, bool add)
        {
            if (add)
                Flags |= flags;
            else
                Flags &= ~flags;
        }

        /// <summary>
        /// Raises the parent app's Modified event with this company as sender; it does nothing
        /// without a parent or without subscribers.
        /// </summary>
        protected override void OnModified()
        {
            if (Parent != null)
            {
                if (Parent.Modified != null)
                    Parent.Modified(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies the four stored values into a new instance linked to the given app; the
        /// original's parent is not carried over.
        /// </summary>
        public QBCompanyEx Clone(QBAppInfo app)
        {
            return new QBCompanyEx(app)
            {
                CompanyFile = CompanyFile,
                Flags = Flags,
                ID = ID,
                LastUpdated = LastUpdated,
            };
        }

        /// <summary>
        /// Returns true when both refer to the same object, or when company file, flags, ID and
        /// last update time all match. Parents are not compared, so a clone compares equal to its
        /// source.
        /// </summary>
        public static bool Equals(QBCompanyEx co1, QBCompanyEx co2)
        {
            if (object.ReferenceEquals(co1, co2))
                return true;
            if ((object)co1 == null || (object)co2 == null)
                return false;

            return
                co1.CompanyFile == co2.CompanyFile &&
                co1.Flags == co2.Flags &&
                co1.ID == co2.ID &&
                co1.LastUpdated == co2.LastUpdated;
        }

        /// <summary>
        /// Reads every row of the given table type from app storage, where ImportNew copies the
        /// inventory file, using this company's ID.
        /// </summary>
        public DataTable GetDataTable(QBTableType type)
        {
            return QBTableEx.GetDataTable(type, ID, Const.APP_STORAGE_DIR);
        }

        #endregion

        #endregion
    }
}
