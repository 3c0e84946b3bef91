/*
 * Represents one company's master store. The serialized fields ID, CompanyFile and LastSynced
 * identify it in the collection file, while the connection and SQLite tables exist only after
 * Init. Init opens a QBConnect for the company file, builds the table set, and pulls data through
 * QBRequests. It passes this object, whose QBAdd, QBDelete and QBModify overrides route each
 * response detail to the table for its type. Dispose or the finalizer closes the connection and
 * disposes every table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using VALBERIO.Dashboard;
using VALBERIO.QuickBooks;
using QBFC13Lib;
using h = RENNOREL.Help.Help;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// Master QuickBooks file.  This is the master file that must be consistent across all QuickBooks actions, i.e. automatic and manual logic.
    /// This includes having the same storage, barcode, and query info/tables.
    /// </summary>
    [XmlType("db")]
    public class QBMasterDb : QBDbAbstract, IDisposable
    {
        #region Private Members
        /// <summary>
        /// One table per QBTableType; null until Init and again after Cleanup.
        /// </summary>
        Dictionary<QBTableType, QBTableEx> m_tableColl;
        /// <summary>
        /// Table selected by the most recent add, delete or modify call.
        /// </summary>
        QBTableEx m_currTable;
        /// <summary>
        /// Non-null means initialized; Init uses it as its guard.
        /// </summary>
        QBConnect m_conn;
        bool m_disposed;
        #endregion

        #region Public Members

        [XmlElement(ElementName = "id")]
        public int ID;
        [XmlElement(ElementName = "companyfile")]
        public string CompanyFile;
        [XmlElement(ElementName = "lastsynced")]
        public DateTime LastSynced;

        #endregion

        #region Constructors

        public QBMasterDb()
        {

        }

        ~QBMasterDb()
        {
            Cleanup();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The flag is set before cleanup, so a second call returns at once even if cleanup throws.
        /// </summary>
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
            if (m_conn != null)
            {
                m_conn.Dispose();
                m_conn = null;
            }
            if (m_tableColl != null)
            {
                foreach (KeyValuePair<QBTableType, QBTableEx> kvp in m_tableColl)
                    kvp.Value.Dispose();
                m_tableColl = null;
            }
            m_currTable = null;
        }

        #endregion

        #region Public Interface Methods

        /// <summary>
        /// This method requires that the ID and CompanyFile fields be set beforehand.  Returns false if already initialized.
        /// </summary>
        public bool Init()
        {
            // Later calls return false, which InitCo uses to skip saving the collection again.
            if (m_conn != null)
                return false;
            // The name shown to the user is built from constants joined by a separator string.
            m_conn = new QBConnect(Const.COMPANY + h.k(489) + Const.ACRONYM + h.k(489) + Const.VARIATION2, CompanyFile);
            // IsBarcodeEnabled returns the stored flag and does not connect.
            m_tableColl = QBTableEx.Connect(ID, Const.QB_DIR, m_conn.IsBarcodeEnabled);
            // LastSynced is passed by reference so the request logic can update it; the caller
            // then saves the collection with the new value.
            QBRequests.GetData(m_conn, ref LastSynced, this);

            return true;
        }


        #region QBDbAbstract Members

        public void DoInventoryAdjust(string accountName, DataTable table)
        {
            QBRequests.DoInventoryAdjust(m_conn, accountName, table);
        }
        /// <summary>
        /// Gives every table the same custom columns and returns true if any table's columns differ
        /// from its file. All tables are processed even after the first difference.
        /// </summary>
        public override bool QBInit(string[] customColumns)
        {
            bool diff = false;
            foreach (KeyValuePair<QBTableType, QBTableEx> kvTable in m_tableColl)
            {
                if (kvTable.Value.InitColumns(customColumns))
                    diff = true;
            }
            return diff;
        }
        public override void QBDeleteDbFiles()
        {
            foreach (KeyValuePair<QBTableType, QBTableEx> kvp in m_tableColl)
                kvp.Value.DeleteDb();
        }

        // Used by all 'update' functions - an init must be done on each 'add' func since we will be adding to diff tables
        private void SetCurrTable(QBTableType type)
        {
            // Throws KeyNotFoundException for a type without a table. The db is opened and its
            // commands prepared on every call, as Add and AddUpdateOrDelete require.
            m_currTable = m_tableColl[type];
            m_currTable.InitDb();
        }

        /// <summary>
        /// Each table appends its own queries to the shared request.
        /// </summary>
        public override void QBSetQuery(IMsgSetRequest req, ENActiveStatus status, DateTime lastModified)
        {
            foreach (KeyValuePair<QBTableType, QBTableEx> table in m_tableColl)
                table.Value.SetMsgRequest(req, status, lastModified);
        }
        public override void QBAdd(ENObjectType objType, IQBBase detail)
        {
            SetCurrTable(QBTableEx.GetTableType(objType));
            m_currTable.Add(detail);
        }
        public override void QBDelete(ENListDelType delType, string listID)
        {
            SetCurrTable(QBTableEx.GetTableType(delType));
            m_currTable.Delete(listID);
        }
        public override void QBModify(ENObjectType objType, IQBBase detail)
        {
            SetCurrTable(QBTableEx.GetTableType(objType));
            m_currTable.AddUpdateOrDelete(detail);
        }
        #endregion

        public void Getd()
        {
        }

        /// <summary>
        /// Path of the SQLite file behind the given table; requires Init.
        /// </summary>
        public string GetFullFilename(QBTableType type)
        {
            return m_tableColl[type].GetFullFilename();
        }

        #endregion
        #endregion
    }
}
