/*
 * Base class for a SQLite table that mirrors one kind of QuickBooks list data, stored under a file
 * name from the base class in a given directory. Callers run InitColumns once to fix the column
 * list (subclass standard columns followed by custom field names), then InitDb before any add or
 * modify to create the table and prepare its commands. Add, AddUpdateOrDelete and Delete each wrap
 * the work in one transaction, and subclasses fill a shared row buffer. Static helpers create
 * tables by type, map QBFC types to table types, and read a whole table into a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using VALBERIO.Database2;
using VALBERIO.QuickBooks;
using QBFC13Lib;
using h = RENNOREL.Help.Help;
using A = RENNOREL.Help.Const;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// Class that represents a sql lite table of information.
    /// </summary>
    public abstract class QBTableEx : QBTable, IDisposable
    {
        #region Private Members

        bool m_disposed;
        /// <summary>
        /// Handler for this table's file; null after Cleanup.
        /// </summary>
        protected SQLiteHandler DB;
        /// <summary>
        /// Column names in file order; null until InitColumns, which refuses a second call.
        /// </summary>
        protected string[] _COLNAMES;
        /// <summary>
        /// Maps each custom column name to its index in _COLNAMES and _rowBuffer; null when no
        /// custom columns were given.
        /// </summary>
        protected Dictionary<string, int> _custColIndex;
        /// <summary>
        /// One value per column, reused for every row a subclass writes.
        /// </summary>
        protected string[] _rowBuffer;
        /// <summary>
        /// True until InitDb has run; Add and AddUpdateOrDelete throw while it is set.
        /// </summary>
        private bool m_isDbEmpty = true;
        #endregion

        #region Abstract Members

        protected abstract List<string> GetStandardColumns();
        public abstract void SetMsgRequest(IMsgSetRequest req, ENActiveStatus status, DateTime lastModified);
        protected abstract void OnAdd(IQBBase detail);
        protected abstract void OnAddUpdateOrDelete(IQBBase detail);

        #endregion

        #region Constructors

        public QBTableEx(int id, string directory)
            : base(id)
        {
            DB = new SQLiteHandler(Path.Combine(directory, RealFileName));
        }

        /// <summary>
        /// Path of the SQLite file; ImportNew copies it by this path.
        /// </summary>
        public string GetFullFilename()
        {
            return DB.DataSource;
        }

        ~QBTableEx()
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


        private void Cleanup()
        {
            if (DB != null)
            {
                DB.Dispose();
                DB = null;
            }
        }


        #endregion

        #region Public Interface Methods

        /// <summary>
        /// Set the Column Names for the table with the Custom field names
        /// </summary>
        public bool InitColumns(string[] customColumns)
        {
            //Safety - if they call this method twice
            if (_COLNAMES != null)
                throw new QBResponseException(h.k(1516));

            // Columns are set before the file is opened, so _COLNAMES exists even when the check
            // below fails.
            SetColumns(customColumns);

            try
            {
                DB.Open();
                // Reports whether the stored table's columns differ from the new list. Any error,
                // such as a file that cannot be opened, counts as no difference, and the file is
                // closed in every case.
                return DB.ColumnsAreDifferent(GetTableName(), _COLNAMES);
            }
            catch {
                return false;
            }
            finally
            {
                DB.Close();
            }
        }

        /// <summary>
        /// Standard columns come first, then custom columns in the given order. For example, 3
        /// standard columns and custom ["A","B"] give 5 names, with A at index 3 and B at 4. A
        /// duplicate custom name makes Dictionary.Add throw.
        /// </summary>
        private void SetColumns(string[] customColumns)
        {
            //Make Columns
            string[] stdColumns = GetStandardColumns().ToArray();
            int stdCount = stdColumns.Length;

            if (customColumns != null)
            {
                _COLNAMES = new string[stdCount + customColumns.Length];
                _custColIndex = new Dictionary<string, int>();

                Array.Copy(stdColumns, _COLNAMES, stdCount);
                for (int i = 0; i < customColumns.Length; i++)
                {
                    int index = stdCount + i;
                    string columnName = customColumns[i];
                    _COLNAMES[index] = columnName;
                    _custColIndex.Add(columnName, index);
                }
            }
            else
                _COLNAMES = stdColumns;

            // Initialize the row buffer with the new column count
            _rowBuffer = new string[_COLNAMES.Length];
        }

        /// <summary>
        /// Creates the db and the table if needed and prepares the select, insert and update commands.
        /// </summary>
        public void InitDb()
        {
            //Safety
            if (_rowBuffer == null)
                throw new QBResponseException(h.k(1546));
            //Set up and check to see if the file exists
            DB.CreateDB(false);
            DB.Open();

            // Create the table if it doesn't exist
            string tableName = GetTableName();
            // The loop starts at 1 because the key column set just before takes the first
            // position.
            if (!DB.TableExists(tableName, _COLNAMES))
            {
                SQLiteTable table = new SQLiteTable(DB, tableName);
                table.SetPrimaryKey(new SQLiteColumn(h.k(4432)));
                for (int i = 1; i < _COLNAMES.Length; i++)
                    table.Add(new SQLiteColumn(_COLNAMES[i]));
                table.CreateTable();
            }
            //Setup commands
            DB.SetSelectCmd(tableName, null, h.k(4432));
            DB.SetInsertCommand(tableName, _COLNAMES);
            DB.SetUpdateCommand(tableName, _COLNAMES, h.k(4432));
            m_isDbEmpty = false;
        }

        public void DeleteDb()
        {
            DB.DeleteDB();
        }

        #region QBTable Members

        /// <summary>
        /// Deletes the row whose key equals listID, doubling single quotes so the ID stays inside
        /// the quoted literal; a null ID appends nothing, giving an empty literal.
        /// </summary>
        protected void OnDelete(string listID)
        {
            StringBuilder builder = new StringBuilder(h.k(2040));
            builder.Append(GetTableName()).Append(h.k(3200)).Append(h.k(4432)).Append(h.k(5195)).Append(listID != null ? listID.Replace("'", "''") : null).Append('\'');
            DB.ExecuteNonQuery(builder.ToString());
        }
        public void Add(IQBBase detail)
        {
            if (m_isDbEmpty)
                throw new ApplicationException(h.k(1486));
            // The subclass work runs inside one transaction committed afterwards; if it throws, no
            // commit happens here.
            DB.BeginTrans();
            OnAdd(detail);
            DB.CommmitAndDisposeTrans();
        }
        public void AddUpdateOrDelete(IQBBase detail)
        {
            if (m_isDbEmpty)
                throw new ApplicationException(h.k(4723));
            DB.BeginTrans();
            OnAddUpdateOrDelete(detail);
            DB.CommmitAndDisposeTrans();
        }

        /// <summary>
        /// Has no InitDb check of its own; QBDelete calls InitDb before reaching it.
        /// </summary>
        public void Delete(string listID)
        {
            DB.BeginTrans();
            OnDelete(listID);
            DB.CommmitAndDisposeTrans();
        }

        /// <summary>
        /// Clears the custom slots from startIndex, then fills those whose field name matches a
        /// custom column, ignoring unnamed or unknown fields. The clear matters because the buffer
        /// is reused, so a missing field would otherwise keep the previous row's value. Without
        /// custom columns nothing is touched.
        /// </summary>
        protected void SetCustomData(int startIndex, IDataExtRetList custFields)
        {
            if (_custColIndex != null)
            {
                Array.Clear(_rowBuffer, startIndex, _custColIndex.Count);
                if (custFields == null)
                    return;
                int count = custFields.Count;
                for (int i = 0; i < count; i++)
                {
                    IDataExtRet custField = custFields.GetAt(i);
                    string name = GetVal(custField.DataExtName);
                    if (name != String.Empty)
                    {
                        int index;
                        if (_custColIndex.TryGetValue(name, out index))
                            _rowBuffer[index] = GetVal(custField.DataExtValue);
                    }
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region Static Methods

        protected static string GetVal(IQBIDType id)
        {
            return id != null ? id.GetValue() : String.Empty;
        }

        protected static string GetVal(IQBStringType str)
        {
            return str != null ? str.GetValue() : String.Empty;
        }

        protected static string GetVal(IQBQuanType quan)
        {
            // A missing quantity becomes zero, formatted with the current culture like a present
            // one.
            return quan != null ? quan.GetValue().ToString() : 0.0.ToString();
        }

        /// <summary>
        /// Reads all rows of the table of the given type into a DataTable.
        /// </summary>
        public static DataTable GetDataTable(QBTableType type, int id, string directory)
        {
            // Opens a separate table object with barcode off and reads every row with a query
            // built from a fixed prefix and the table name. The table object is disposed before
            // the DataTable is returned.
            using (QBTableEx table = QBTableEx.Connect(type, id, directory, false))
            {
                StringBuilder builder = new StringBuilder(h.k(2017));
                builder.Append(table.GetTableName());
                DbDataReader rdr;
                table.DB.GetDataReader(builder.ToString(), out rdr);
                DataTable data = new DataTable();
                data.Load(rdr);
                data.AcceptChanges();
                return data;
            }
        }

        #endregion

        #region Static Connection Factory
        /// <summary>
        /// Only ItemInventory is supported; other types throw.
        /// </summary>
        internal static QBTableEx Connect(QBTableType type, int id, string directory, bool isBarcodeEnabled)
        {
            switch (type)
            {
                case QBTableType.ItemInventory: return new ItemInventoryTable(id, directory, isBarcodeEnabled);

                default: throw new ApplicationException(h.k(350));
            }
        }

        /// <summary>
        /// Builds the full table set for one company, one table per supported type; QBMasterDb
        /// iterates it for queries, column setup and cleanup.
        /// </summary>
        internal static Dictionary<QBTableType, QBTableEx> Connect(int id, string dir, bool isBarcodeEnabled)
        {
            return new Dictionary<QBTableType, QBTableEx>()
            {
                {QBTableType.ItemInventory, new ItemInventoryTable(id, dir, isBarcodeEnabled)},
            };
        }

        #endregion

        #region Static Type Helpers

        /// <summary>
        /// Maps the QBFC delete type to a table type; anything other than inventory items throws
        /// QBResponseException, as does the object-type overload below.
        /// </summary>
        internal static QBTableType GetTableType(ENListDelType type)
        {
            switch (type)
            {
                case ENListDelType.ldtItemInventory: return QBTableType.ItemInventory;
                default: throw new QBResponseException(h.k(1362));
            }
        }
        internal static QBTableType GetTableType(ENObjectType type)
        {
            switch (type)
            {
                case ENObjectType.otItem: return QBTableType.ItemInventory;
                default: throw new QBResponseException(h.k(4603));
            }
        }

        /// <summary>
        /// Lists the delete types this code handles, matching the mapping in GetTableType.
        /// </summary>
        internal static ENListDelType[] GetListDelType()
        {
            return new QBFC13Lib.ENListDelType[]{
                QBFC13Lib.ENListDelType.ldtItemInventory,
            };
        }

        #endregion
    }
}
