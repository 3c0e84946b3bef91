/*
 * A DataGrid bound to one DataTable that draws its own row highlight and replaces its built-in
 * scroll bars with two custom bars placed on the parent. Init must run first: it stores the table
 * and callbacks, shrinks the native bars, creates the custom ones, then builds the column styles
 * and widths that later calls rely on. DataGridExpand switches between the grid's original bounds
 * and a fixed 201 by 201 area with the custom bars showing; while collapsed, key-ups are not
 * passed on. Row moves set CurrentRowIndex, and OnCurrentCellChanged then paints the highlight and
 * calls UpdateRecordCount. The file also holds small non-visual fields that keep Text and Tag in
 * memory and differ only in what Reset does.
 */
using System;
using System.Windows.Forms;

using VALBERIO.Common;
using System.Drawing;
using System.Data;
using System.Drawing.Design;



namespace VALBERIO.DashUI
{
    /// <summary>
    /// Its grid members are exposed again through explicit IDataGridEx and IControl
    /// implementations, so code that holds only an interface can drive it.
    /// </summary>
    public class DataGridEx : DataGrid, IControl, IDataGridEx
    {
        #region Variables 
        /// <summary>
        /// Starts at -1; DataGridRowSelect sets it to -2 each time it highlights a row, and callers
        /// read or change it through PrevKeyDownIndex.
        /// </summary>
        int prevKeyDownIndex = -1;        
        #endregion


        #region Properties

        /// <summary>
        /// Custom bar whose hit char goes to mouseUpAct; its Width, zero or not, is also what marks
        /// the grid as collapsed or expanded for key handling.
        /// </summary>
        ScrollBarEx scrollBarEx;
        /// <summary>
        /// Custom bar whose up and down arrows move the grid's native horizontal bar.
        /// </summary>
        VScrollBarExN vScrollBarExN;
        /// <summary>
        /// The grid's own horizontal bar, found in Init and shrunk to zero height; it is kept so
        /// vScrollBarExN can still scroll the grid sideways.
        /// </summary>
        HScrollBar hScrollBar;

        /// <summary>
        /// Bounds the grid had when Init ran, restored whenever DataGridExpand collapses it.
        /// </summary>
        Size scrollBarEx_Size;
        Point scrollBarEx_Point;

        /// <summary>
        /// Highlight colour given to Init; it is applied only while a row is selected, and the
        /// grid's SelectionBackColor stays white otherwise.
        /// </summary>
        Color selectionBackColor;
        DataTable dataTable;
        

        public int PrevKeyDownIndex
        {
            get { return prevKeyDownIndex; }
            set { prevKeyDownIndex = value;}
        }
        
        

       
        #endregion


        #region Methods

        public DataGridEx()
        {
        }

        private Color SelectionBackground
        {
            get { return selectionBackColor; }
            set { selectionBackColor = value; }
        }

        private DataTable DT
        {
            get { return dataTable; }
            set { dataTable = value; }
        }

        /// <summary>
        /// Called with 'T' when the grid collapses; its bool result is not used here.
        /// </summary>
        Func<char, bool> reloadDT;

        private Func<char, bool> ReloadDT
        {
            get { return reloadDT; }
            set { reloadDT = value; }
        }
        /// <summary>
        /// Receives the char that scrollBarEx.GetHitType reports for a mouse-up on that bar.
        /// </summary>
        Action<char> mouseUpAct;

        private Action<char> MouseUpAct
        {
            get { return mouseUpAct; }
            set { mouseUpAct = value; }
        }
        /// <summary>
        /// Receives the KeyValue of each key-up, but only while the grid is expanded.
        /// </summary>
        Action<int> keyUpAct;

        private Action<int> KeyUpAct
        {
            get { return keyUpAct; }
            set { keyUpAct = value; }
        }

        /// <summary>
        /// Optional; when set it runs after a row is highlighted, from OnCurrentCellChanged and
        /// from MoveToAndSelectFirstRow.
        /// </summary>
        Action updateRecordCount = null;

        public Action UpdateRecordCount
        {
            get { return updateRecordCount; }
            set { updateRecordCount = value; }
        }
        


        /// <summary>
        /// Must be called once before any other method, since DT, the callbacks and the custom bars
        /// stay null until it runs. parent has to be a Control, because the custom bars are added
        /// to its Controls.
        /// </summary>
        public void Init(IControl parent
            , Color select
            , DataTable dt
            ,Func<char,bool> reloadDT
            , Action<char> mouseUpAct
            ,Action<int> keyUpAct
            )
        {                     
            
            this.DT = dt;
            this.ReloadDT = reloadDT;
            this.MouseUpAct = mouseUpAct;
            this.KeyUpAct = keyUpAct;

            // Selection starts as white with black text, so the built-in highlight looks like an
            // ordinary row until DataGridRowSelect puts in the stored colour.
            this.SelectionBackColor = Color.White;
            this.SelectionForeColor = Color.Black;
            this.SelectionBackground = select;

            this.KeyUp += new KeyEventHandler(DataGridEx_KeyUp);


            // The native bars are not removed but shrunk to zero size; only the horizontal one is
            // kept for later use.
            for (int c = 0; c < this.Controls.Count; c++)
            {
                if (this.Controls[c] is VScrollBar)
                {
                    this.Controls[c].Width = 0;
                }
                else if (this.Controls[c] is HScrollBar)
                {
                    hScrollBar = this.Controls[c] as HScrollBar;
                    hScrollBar.Height = 0;
                }
            }




            // Recorded before any resize, so every collapse goes back to these bounds.
            scrollBarEx_Point = this.Location;
            scrollBarEx_Size = this.Size;

            // Both bars start at 5,25 and 201 by 201, the same area the grid takes when expanded,
            // and stay hidden until DataGridFocus shows them.
            this.scrollBarEx = new ScrollBarEx(new Point(5, 25), new Size(201, 201));
            this.vScrollBarExN = new VScrollBarExN(new Point(5, 25), new Size(201, 201));

            scrollBarEx.MouseUp += new MouseEventHandler(scrollBarEx_MouseUp);
            vScrollBarExN.MouseUp += new MouseEventHandler(vScrollBarExN_MouseUp);


            Control parentControl = parent as Control;
            parentControl.Controls.Add(scrollBarEx);
            parentControl.Controls.Add(vScrollBarExN);


            scrollBarEx.Hide();
            vScrollBarExN.Hide();
            

            // Order matters: InitDataGridStyles sets DataSource and TableStyles[0], and
            // AutosizeGridColumns reads both.
            InitDataGridStyles();
            AutosizeGridColumns();

            
        }

        public void DataGridExpand(bool expand)
        {            
            // Collapse: zero-size the bars, restore the saved bounds, reload through the callback,
            // then refit the columns and go back to row 0. The bars' Width of 0 also makes
            // DataGridEx_KeyUp ignore keys.
            if (!expand)
            {
                vScrollBarExN.Height = 0;
                scrollBarEx.Width = 0;
                this.Location = scrollBarEx_Point;
                this.Size = scrollBarEx_Size;

                ReloadDT('T');
                AutosizeGridColumns();
                MoveToAndSelectFirstRow();
            }
            else
            {
                // Expand: bar sizes come from scrollBarEx.BarHeight, with scrollBarEx two pixels
                // wider than that, and the grid takes the fixed area at 5,25 before its columns
                // are refitted to the new width.
                vScrollBarExN.Height = scrollBarEx.BarHeight;
                scrollBarEx.Width = scrollBarEx.BarHeight + 2;
                vScrollBarExN.BringToFront();
                scrollBarEx.BringToFront();

                this.Location = new Point(5, 25);
                this.Size = new Size(201, 201);
                AutosizeGridColumns();
                this.Focus();

            }

        }

        /// <summary>
        /// The custom bars live on the parent, so they are hidden here too or they would stay
        /// visible without the grid.
        /// </summary>
        public void HideGrid()
        {            
            this.Hide();
            vScrollBarExN.Hide();
            scrollBarEx.Hide();
        }

        public void MoveToAndSelectFirstRow()
        {            
            // Does nothing on an empty table.
            if (DT.Rows.Count > 0)
            {
                // Setting CurrentRowIndex to 0 from another row changes the current cell, and
                // OnCurrentCellChanged then highlights the row and refreshes the count. When the
                // index is already 0, that path is not relied on, so both steps are done here.
                if (CurrentRowIndex == 0)
                {
                    CurrentRowIndex = 0;
                    DataGridRowSelect();

                    if (UpdateRecordCount != null)
                        UpdateRecordCount();

                }
                CurrentRowIndex = 0;

            }
        }

        public void DataGridRowSelect()
        {

            // -1 means there is no current row, so nothing is highlighted.
            if (this.CurrentRowIndex != -1)
            {
                this.SelectionBackColor = SelectionBackground;
                this.SelectionForeColor = Color.White;                
                this.Select(CurrentRowIndex);
                this.prevKeyDownIndex = -2;
            }  
        }

        public void MoveToAndSelectNext()
        {
            // Stops at the last row: with 5 rows, index 4 stays 4. A changed index raises
            // OnCurrentCellChanged, which highlights the new row.
            if (CurrentRowIndex < DT.Rows.Count - 1)            
               CurrentRowIndex = CurrentRowIndex + 1;        
        }

        public void MoveToAndSelectPrev()
        {
            // Stops at row 0; as in MoveToAndSelectNext, the highlight follows through
            // OnCurrentCellChanged.
            if (CurrentRowIndex > 0)
                CurrentRowIndex = CurrentRowIndex - 1; ;
        }

        public void MoveToAndSelectLastRow()
        {
            if (DT.Rows.Count > 0)
            {
                // The old row is unselected and its colours reset before the index jumps to the
                // last row.
                DataGridRowDeselect() ;
                CurrentRowIndex = DT.Rows.Count - 1;
            }
        }

        /// <summary>
        /// Shows the two custom bars and then the grid, bringing each to the front in turn, so the
        /// grid is raised last, and then gives it focus.
        /// </summary>
        public void DataGridFocus()
        {            
            scrollBarEx.Show();
            scrollBarEx.BringToFront();
            
            vScrollBarExN.Show();
            vScrollBarExN.BringToFront();

            this.Show();
            this.BringToFront();            
            
            this.Focus();       
        }

        public void DataGridRowDeselect()
        {

            // Puts back the white and black colours from Init before unselecting, so the row looks
            // unselected.
            if (CurrentRowIndex != -1)
            {
                SelectionBackColor = Color.White;
                SelectionForeColor = Color.Black;
                UnSelect(CurrentRowIndex);
            }            
        }


        /// <summary>
        /// The up and down arrows on this control scroll sideways, one horizontal LargeChange per
        /// click, no further than either end.
        /// </summary>
        void vScrollBarExN_MouseUp(object sender, MouseEventArgs e)
        {
            int x = e.X;
            int y = e.Y;

            if (this.vScrollBarExN.ArrowUpHit(x, y))
            {
                this.hScrollBar.Value = Math.Max(this.hScrollBar.Minimum, this.hScrollBar.Value - this.hScrollBar.LargeChange);
            }
            else if (this.vScrollBarExN.ArrowDownHit(x, y))
            {
                // The upper limit is Maximum - LargeChange + 1: with Minimum 0, Maximum 100 and
                // LargeChange 10 the cap is 91, so a value of 85 moves to 91 and not to 95.
                this.hScrollBar.Value = Math.Min(this.hScrollBar.Maximum - this.hScrollBar.LargeChange + 1, this.hScrollBar.Value + this.hScrollBar.LargeChange);
            }
        }

        void scrollBarEx_MouseUp(object sender, MouseEventArgs e)
        {
            // The hit char is passed on as it is; this grid does not interpret it.
            char direction = this.scrollBarEx.GetHitType(e.X, e.Y);            
            mouseUpAct(direction);
            
        }




        void DataGridEx_KeyUp(object sender, KeyEventArgs e)
        {
            // Width 0 is what DataGridExpand(false) sets, so key-ups are dropped while the grid is
            // collapsed.
            if (scrollBarEx.Width == 0)
            {               
                return;
            }                
            
            keyUpAct( e.KeyValue);
        }

        /// <summary>
        /// Reads the cell at the current row through the grid's indexer and returns its ToString.
        /// </summary>
        public string GetSelectedRowValue(int columnIndex)
        {
          return this[this.CurrentRowIndex, columnIndex].ToString();
        }

        public void InitDataGridStyles()
        {
            this.DataSource = DT;

            DataGridTableStyle style = new DataGridTableStyle();
            // The style is matched to the table by TableName, so these column styles apply only to
            // DT.
            style.MappingName = DT.TableName;
            
            for (int index = 0; index < DT.Columns.Count; index++)
            {
                DataColumn column = DT.Columns[index];
                DataGridTextBoxColumn textCol = new DataGridTextBoxColumn();
                textCol.MappingName = column.ColumnName;
                // The header falls back to ColumnName when Caption is empty.
                textCol.HeaderText = string.IsNullOrEmpty(column.Caption) ? column.ColumnName : column.Caption;
                // Placeholder; AutosizeGridColumns sets the real width afterwards.
                textCol.Width = -1;
                style.GridColumnStyles.Add(textCol);
            }

            // Cleared first so the one style added is always TableStyles[0], which
            // AutosizeGridColumns reads.
            this.TableStyles.Clear();
            this.TableStyles.Add(style);
        }

        /// <summary>
        /// Width of a column = the widest of its bold header and its cell texts, plus 5 pixels. The
        /// last column stretches to fill the rest of the grid.
        /// </summary>
        public void AutosizeGridColumns()
        {
            // Reads the bound table and not DT, so InitDataGridStyles must already have set
            // DataSource to a DataTable.
            DataTable dt = this.DataSource as DataTable;            
            int colCount = dt.Columns.Count;
            Font visibleFont = this.Font;
            int widthSoFar = 0;
            string s;
            int colIndex;
            string longestSoFar;
            SizeF longestSoFarSize;
            int colWidth;
            String text;
            
            var fontBold = CEDraw.GetFontNoRef(visibleFont.Size, FontStyle.Bold);
            try
            {

                using (Graphics graphics = this.CreateGraphics())
                {
                    for (int i = 0; i < colCount; i++)
                    {
                        s = dt.Columns[i].ColumnName;
                        // Column styles are looked up by column name, so each DataColumn needs a
                        // style of the same name; InitDataGridStyles creates them.
                        var col = TableStyles[0].GridColumnStyles[s];
                        colIndex = TableStyles[0].GridColumnStyles.IndexOf(col);
                        longestSoFar = TableStyles[0].GridColumnStyles[s].HeaderText;
                        // The header is measured in bold, and the cells in the grid's own font.
                        longestSoFarSize = graphics.MeasureString(longestSoFar, fontBold);
                        int charInLongestSoFar = longestSoFar.Length;
                        int numProcessed = 0;

                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            text = dt.Rows[j].ItemArray[i].ToString();
                            // With a widest text of 10 characters so far, a 6-character cell is
                            // skipped (6 + 3 < 10), while a 7-character cell is measured.
                            if (IsIncomplete(text, charInLongestSoFar))
                            {                                
                                numProcessed++;
                                continue;
                            }
                            SizeF len = graphics.MeasureString(text, visibleFont);
                            if (len.Width > longestSoFarSize.Width)
                            {
                                longestSoFarSize = len;
                                charInLongestSoFar = text.Length;
                            }
                            numProcessed++;
                        }
                        // Adds 5 pixels of padding, and the cast drops the fraction: a width of
                        // 57.6 gives 62.
                        colWidth = (int)(longestSoFarSize.Width + 5f);

                        widthSoFar = widthSoFar + colWidth;
                        // Only the last column is widened, and only if the sum so far is below the
                        // grid width: with a grid 200 wide and columns of 60 and 50, widthSoFar is
                        // 110, so the last column becomes 200 - 60 - 5 = 135.
                        if (i == colCount - 1 && widthSoFar < this.Width)
                            colWidth = this.Width - (widthSoFar - colWidth) - 5;
                        
                        this.TableStyles[0].GridColumnStyles[colIndex].Width = colWidth;
                    }  
                }
            }
            finally
            {
                // Disposed in finally so the bold font is released even when measuring throws.
                if (fontBold != null) fontBold.Dispose();
            }
            
        }

        /// <summary>
        /// True for empty text, or text more than 3 characters shorter than the widest text
        /// measured so far; such cells are not measured.
        /// </summary>
        private static bool IsIncomplete(string text, int charInLongestSoFar)
        {
            return text.Length == 0
                || text.Length + 3 < charInLongestSoFar;
        }

        #endregion

        #region clean
        /// <summary>
        /// The base grid is disposed first. Each custom bar and the native horizontal bar is then
        /// disposed and its field cleared, so a second call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this.scrollBarEx != null)
            {
                scrollBarEx.Dispose();
                scrollBarEx = null;
            }

            if (this.vScrollBarExN != null)
            {
                vScrollBarExN.Dispose();
                vScrollBarExN = null;                
            }

            if (this.hScrollBar != null)
            {
                hScrollBar.Dispose();
                hScrollBar = null;
            }
        }
        #endregion

        #region events        
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A mouse-up reaches the base grid only while Delay.Btn is nonzero and resets it to 0,
            // so each nonzero setting lets exactly one through.
            if (Delay.Btn == 0)
                return;
            Delay.Btn = 0;

            base.OnMouseUp(e);            
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            // Every move of the current cell highlights its row and then refreshes the record
            // count.
            DataGridRowSelect();

            if (UpdateRecordCount != null)
                UpdateRecordCount();
        }
        #endregion

        #region mirror interface
        
        /// <summary>
        /// These explicit implementations call base, so the interface reaches the DataGrid's own
        /// indexer, properties, event and Select methods.
        /// </summary>
        object IDataGridEx.this[int row, int column]
        {
            get
            {
                return base[row, column];
            }
            set
            {                
                base[row, column] = value;
            }
        }

        int IDataGridEx.CurrentRowIndex
        {
            get
            {
                return this.CurrentRowIndex;
            }
            set
            {
                this.CurrentRowIndex = value;
            }
        }

        object IDataGridEx.DataSource
        {
            get
            {
                return base.DataSource;
            }
            set
            {
                base.DataSource = value;
            }
        }

        Color IDataGridEx.BackgroundColor
        {
            get
            {
                return base.BackgroundColor;
            }
            set
            {
                base.BackgroundColor = value;
            }
        }

        bool IDataGridEx.RowHeadersVisible
        {
            get
            {
                return base.RowHeadersVisible;
            }
            set
            {
                base.RowHeadersVisible = value;
            }
        }

        Color IDataGridEx.SelectionBackColor
        {
            get
            {
                return base.SelectionBackColor;
            }
            set
            {
                base.SelectionBackColor = value;
            }
        }

        Color IDataGridEx.SelectionForeColor
        {
            get
            {
                return base.SelectionForeColor;
            }
            set
            {
                base.SelectionForeColor = value;
            }
        }

        event EventHandler IDataGridEx.CurrentCellChanged
        {
            add
            {
                base.CurrentCellChanged += value;
            }
            remove
            {
                base.CurrentCellChanged -= value;
            }
        }

        void IDataGridEx.Select(int row)
        {
            base.Select(row);
        }

        void IDataGridEx.UnSelect(int row)
        {
            base.UnSelect(row);
        }
        
#endregion

        #region Interface Properties
        /// <summary>
        /// Inside an explicit implementation, this.Enabled names Control's own property and not
        /// this one, so these getters and setters do not recurse.
        /// </summary>
        bool IControl.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        int IControl.Height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }

        Point IControl.Location
        {
            get { return this.Location; }
            set { this.Location = value; }
        }

        Size IControl.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }

        int IControl.TabIndex
        {
            get { return this.TabIndex; }
            set { this.TabIndex = value; }
        }

        bool IControl.TabStop
        {
            get { return this.TabStop; }
            set { this.TabStop = value; }
        }

        bool IControl.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        int IControl.Width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }
        #endregion

        #region Interface Events
        /// <summary>
        /// Handlers added through IControl are attached to the control's own events, so removing
        /// them by either route works.
        /// </summary>
        event System.EventHandler IControl.Click
        {
            add { this.Click += value; }
            remove { this.Click -= value; }
        }

        event System.EventHandler IControl.DoubleClick
        {
            add { this.DoubleClick += value; }
            remove { this.DoubleClick -= value; }
        }

        event System.EventHandler IControl.GotFocus
        {
            add { this.GotFocus += value; }
            remove { this.GotFocus -= value; }
        }

        event System.Windows.Forms.KeyPressEventHandler IControl.KeyPress
        {
            add { this.KeyPress += value; }
            remove { this.KeyPress -= value; }
        }

        event System.Windows.Forms.KeyEventHandler IControl.KeyUp
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; }
        }

        event System.EventHandler IControl.LostFocus
        {
            add { this.LostFocus += value; }
            remove { this.LostFocus -= value; }
        }

        event MouseEventHandler IControl.MouseMove
        {
            add { this.MouseMove += value; }
            remove { this.MouseMove -= value; }
        }

        event MouseEventHandler IControl.MouseUp
        {
            add { this.MouseUp += value; }
            remove { this.MouseUp -= value; }
        }
        #endregion

        #region Interface Methods
        /// <summary>
        /// BeginInvoke runs the delegate on the thread that owns the control's handle.
        /// </summary>
        IAsyncResult IControl.BeginInvoke(Delegate method)
        {
            return this.BeginInvoke(method);
        }

        void IControl.BringToFront()
        {
            this.BringToFront();
        }

        bool IControl.Focus()
        {
            return Focus();
        }

        void IControl.Hide()
        {
            this.Hide();
        }

        void IControl.SendToBack()
        {
            this.SendToBack();
        }

        void IControl.Show()
        {
            this.Show();
        }
        #endregion

        #region mirror interface base
        /// <summary>
        /// Tag is stored on the control itself.
        /// </summary>
        object IBase.Tag
        {
          get { return this.Tag; }
          set { this.Tag = value; }
        }
        #endregion

    }

    /// <summary>
    /// A field with no control behind it: Tag and Text are kept in memory, and Reset reports
    /// success without changing anything.
    /// </summary>
    public class HiddenFieldBase : VALBERIO.Common.IBase, ICaptureField
    {

        public HiddenFieldBase()
        {
        }
        private object m_tag;
        
        /// <summary>
        /// DefaultValue attributes only describe defaults to designers; the fields' starting values
        /// match them.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public object Tag
        {
          get { return m_tag; }
          set { m_tag = value; }
        }

        /// <summary>
        /// Protected so HiddenLookupField.Reset can clear it directly.
        /// </summary>
        protected string m_text = string.Empty;
        [System.ComponentModel.DefaultValue("")]
        public virtual string Text
        {
          get { return m_text; }
          set { m_text = value; }
        }


        public virtual bool Reset()
        {
            return true;
        }
    }

    public class HiddenLookupField : HiddenFieldBase
    {
        public HiddenLookupField() : base() { }

        /// <summary>
        /// Empties Text and reports success.
        /// </summary>
        public override bool Reset()
        {            
            m_text = string.Empty;            
            return true;
        }
    }

    public class HiddenTSField : HiddenFieldBase
    {
        public HiddenTSField() : base() { }
        private string m_format;

        /// <summary>
        /// Format string stored for callers; nothing in this class reads it.
        /// </summary>
        public string TSFormat
        {
            get { return m_format; }
            set { m_format = value; }
        }
        
        /// <summary>
        /// Forwards both ways to base, so Text behaves as in HiddenFieldBase.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
