using System.Windows.Forms;
using VALBERIO.Dashboard;

/// <summary>
/// Default class for DataHandler objects for applications that don't
/// use a database.
/// </summary>
internal sealed class DataHandler : IDataHandler
{
    public DataHandler()
    {
    }

    /// <summary>
    /// Name of the current database being used.
    /// </summary>
    public string DatabaseName
    {
        get
        {
            // Looked up in the resource strings on each get; this class keeps no database name.
            return ResourceStrings.LookupString(367730470);
        }
    }

    /// <summary>
    /// Number of items currently in the grid.
    /// </summary>
    public int RecordCount
    {
        get
        {
            // Always zero, which matches RowSelected being false.
            return 0;
        }
    }

    /// <summary>
    /// Description of the item currently selected in the grid. This is the item
    /// the cursor is on not a checkbox or anything like that.
    /// </summary>
    public string SelectedRecord
    {
        get
        {
            // Same resource string as GetSelectedRowValue, so both give the same text.
            return ResourceStrings.LookupString(367745942);
        }
    }

    /// <summary>
    /// Determines if there is a valid selected item in the grid.
    /// </summary>
    public bool RowSelected
    {
        get
        {
            // Always false, since InitDataGrid keeps no grid to select from.
            return false;
        }
    }

    /// <summary>
    /// Used to check very quickly if the data handler controls a DataGrid. 
    /// Therefore, datasets, large databases, XML, file access, etc. can all be faster. 
    /// Please perform a LOT of tests on this setting. It can cause errors
    /// if its set incorrectly hence the warning...you've been warned! :p
    /// </summary>
    public bool UsingGrid
    {
        get
        {
            // Reports true even though no grid is kept; the warning above applies to any change
            // here.
            return true;
        }
    }

    /// <summary>
    /// Database handler in use.
    /// </summary>
    public IDbHandlerBase Database
    {
        get
        {
            // Always null, so callers must check before using it.
            return null;
        }
    }


    /// <summary>
    /// Initialize the database. You only need to do this once. First
    /// thing you should do upon application startup and application maintenance
    /// or manual refresh of data.
    /// </summary>
    public void InitDatabase()
    {

    }
    /// <summary>
    /// Sets the data grid to the database handler to be kept in 
    /// sync when items are added or removed from the database.
    /// </summary>
    /// <param name="grid">Grid to control.</param>
    /// <param name="info">Application information.</param>
    /// <param name="view">View currently in. (Inventory or Receiving, etc.)</param>
    public void InitDataGrid(DataGrid grid, AppMainInfo info, UserControl view)
    {

    }

    /// <summary>
    /// Adds a new service item.
    /// </summary>
    /// <param name="fields">Capture match fields.</param>
    /// <returns>Success.</returns>
    public bool DBAddRow(ICaptureField[] fields)
    {
        // Nothing is stored, so adding always reports failure.
        return false;
    }

    /// <summary>
    /// Selects a row in the grid.
    /// </summary>
    public void DataGridRowSelect()
    {

    }
    /// <summary>
    /// Deletes the select row from the data source.
    /// </summary>
    /// <returns>Success.</returns>
    public bool DBDeleteSelectedRow()
    {
        // No row can be selected, so deleting always reports failure.
        return false;
    }

    /// <summary>
    /// Send the focus to the DataGrid.
    /// </summary>
    public void DataGridFocus()
    {

    }

    /// <summary>
    /// Expand the data grid and columns.
    /// </summary>
    /// <param name="shouldExpand">Should it be expanded.</param>
    public void DataGridExpand(bool shouldExpand)
    {

    }

    /// <summary>
    /// Deselects all rows on the grid.
    /// </summary>
    public void DataGridRowDeselect()
    {

    }

    /// <summary>
    /// Releases the control back to the form.
    /// </summary>
    public void HideGrid()
    {

    }

    /// <summary>
    /// Retrieves the selected row data.
    /// </summary>
    /// <param name="field">Database field to read.</param>
    /// <returns>Row data.</returns>
    public string GetSelectedRowValue(int field)
    {
        // The field index is ignored; any value, even out of range, gives the same resource string
        // as SelectedRecord.
        return ResourceStrings.LookupString(367745942);
    }

    /// <summary>
    /// Updates the selected data.
    /// </summary>
    /// <param name="fields">Capture match fields.</param>
    /// <returns>Success.</returns>
    public bool DBUpdateSelectedRow(ICaptureField[] fields)
    {
        // Nothing is stored, so updating always reports failure.
        return false;
    }

    /// <summary>
    /// Opens a database connection.
    /// </summary>
    /// <param name="connectionString">Database connection string.</param>
    /// <param name="info">Application information.</param>
    /// <param name="clearFirst">Clear out all data first.</param>
    /// <returns>Successful connection.</returns>
    public bool DBOpen(string connectionString, AppMainInfo info, bool clearFirst)
    {
        // connectionString, info and clearFirst are ignored; no connection is made, so the result
        // is always false.
        return false;
    }

    /// <summary>
    /// [Mandatory] This is the first thing that should only run when 
    /// the application is closing prior to it shutting down.
    /// </summary>
    public void Cleanup()
    {

    }
}
