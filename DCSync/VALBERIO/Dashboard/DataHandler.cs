using System.Data.SQLite;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using VALBERIO.Dashboard.ext;
using VALBERIO.Dashboard.Properties;

using VALBERIO.DashUI;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Class to handle local DB as DataGrid features
    /// </summary>
    public class DataHandler
    {
       /// <summary>
       /// Constructor
       /// </summary>
        public DataHandler()
        {            
        }

        /// <summary>
        /// Return owned database name, "csv", "xml" ... etc.
        /// </summary>
        public string DatabaseName
        {
            // Same AppMessage value as SelectedRecord.
            get { return AppMessage.eBYouMac; }
        }

        /// <summary>
        /// Return the database rows number.
        /// </summary>
        public int RecordCount
        {
            // Always 0, matching DBAddRow never storing a row.
            get { return 0; }
        }

        /// <summary>
        /// Return the current selected record string.
        /// </summary>
        public string SelectedRecord
        {
            get { return AppMessage.eBYouMac; }
        }

        /// <summary>
        /// True if DataGrid row is selected.
        /// </summary>
        public bool RowSelected
        {
            // Always false, so selection-based calls have no row to act on.
            get { return false; }
        }

        /// <summary>
        /// True if db is connected.
        /// </summary>
        public bool IsConnected
        {
            // Always true, independent of DBOpen, which never succeeds here, and while Database is
            // null.
            get { return true; }
        }

        /// <summary>
        /// True if DataGridView should show.
        /// </summary>
        public bool UsingGridView
        {
            // Always true, so the grid is shown even with no records.
            get { return true; }
        }

        /// <summary>
        /// Return the database handler pointer.
        /// </summary>
        public IDbHandlerBase Database
        {
            // Always null, so callers must check before dereferencing.
            get { return null; }
        }

        /// <summary>
        /// Initialize database.
        /// </summary>
        public void InitDatabase()
        {
        }

        /// <summary>
        /// Initialize DataGrid.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="app"></param>
        /// <param name="parentCntrl"></param>
        public void InitDataGrid(DashUI.IDataGridEx grid, AppInfo app, DashUI.IAppView parentCntrl)
        {
        }

        /// <summary>
        /// Add a row to the database.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool DBAddRow(List<DashUI.ICaptureField> values)
        {
            // values is never read, so a null or empty list gives the same false and no row is
            // stored.
            return false;
        }

        /// <summary>
        /// Call this whan a user select a row.
        /// </summary>
        public void DataGridRowSelect()
        {
        }

        /// <summary>
        /// Delete the selected row in the database.
        /// </summary>
        /// <returns></returns>
        public bool DBDeleteSelectedRow()
        {
            // Returns false because RowSelected is always false and no rows exist.
            return false;
        }
        
        /// <summary>
        /// Called to set focus.
        /// </summary>
        public void DataGridFocus()
        {
        }

        /// <summary>
        /// Called when the view expand or minimize.
        /// </summary>
        /// <param name="expand"></param>
        public void DataGridExpand(bool expand)
        {
        }

        /// <summary>
        /// Called when the user deselect a row.
        /// </summary>
        public void DataGridRowDeselect()
        {
        }

        /// <summary>
        /// Called to hide the grid.
        /// </summary>
        public void HideGrid()
        {
        }

        /// <summary>
        /// Return the value of a column of the selected row.
        /// </summary>
        public string GetSelectedRowValue(int columnIndex)
        {
            // columnIndex is never checked, so any index, including negative or out-of-range ones,
            // returns the same value as SelectedRecord.
            return AppMessage.eBYouMac;
        }

        /// <summary>
        /// Append the list of point/value to the selected database row.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool DBUpdateSelectedRow(List<DashUI.ICaptureField> values)
        {
            // values is never read; the result is false whether or not a row is selected.
            return false;
        }
        /// <summary>
        /// Open local database.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="app"></param>
        /// <param name="append"></param>
        /// <returns></returns>
        public bool DBOpen(string dataSource, AppInfo app, bool append)
        {
            // dataSource, app and append are ignored; the result is false for any input, including
            // null.
            return false;
        }

        /// <summary>
        /// Clean up the allocated resources.
        /// </summary>
        public void Cleanup() 
        {
        }
    }
}
