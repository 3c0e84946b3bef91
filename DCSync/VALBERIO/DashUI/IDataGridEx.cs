/*
 * Contract for a data grid control used through IControl. It exposes cell access, row selection
 * and focus helpers, colors and a DataSource. Init wires the grid to a parent, a DataTable and
 * caller callbacks for reloading, mouse-up and key-up handling.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
	public interface IDataGridEx : IBase, IControl
	{
		/// <summary>
		/// Cells are addressed by row first, then column.
		/// </summary>
		object this[int row, int column] { get; set; }
		int CurrentRowIndex { get; set; }
		object DataSource { get; set; }
		int PrevKeyDownIndex { get; set; }
		Color BackgroundColor { get; set; }
		bool RowHeadersVisible { get; set; }
		Color SelectionBackColor { get; set; }
		Color SelectionForeColor { get; set; }
		Action UpdateRecordCount { get; set; }

		event EventHandler CurrentCellChanged;

		void AutosizeGridColumns();
		void DataGridExpand(bool expand);
		void DataGridFocus();
		void DataGridRowDeselect();
		void DataGridRowSelect();
		string GetSelectedRowValue(int columnIndex);
		void HideGrid();
		void Init(IControl parent, Color select, DataTable dt, Func<char, bool> reloadDT, Action<char> mouseUpAct, Action<int> keyUpAct);
		void MoveToAndSelectFirstRow();
		void MoveToAndSelectLastRow();
		void Select(int row);
		void UnSelect(int row);
	}
}
