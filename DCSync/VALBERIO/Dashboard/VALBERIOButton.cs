using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Tile button with two modes: a text label, or a painted count display with title, current
    /// value and total.
    /// </summary>
    public class VALBERIOButton : UserControl
    {
        #region 成员..
        private bool _countMode;
        private Graphics _g;
        private int current_w;

        private Color _backColor = Color.Black;
        private Color _selectColor = Color.FromArgb(120, 120, 120);
        private string current;
        private string total;
        private bool _autoRefreshCount;
        private string _countTitle;
        private IContainer components;
        private Label label1;

        #endregion
        #region 属性
        public Boolean AutoRefreshCount
        {
            get
            {
                return _autoRefreshCount;
            }
            set
            {
                _autoRefreshCount = value;
            }
        }

        public String CountTitle
        {
            get
            {
                return _countTitle;
            }
            set
            {
                _countTitle = value;
            }
        }

        public Boolean CountMode
        {
            get { return this._countMode; }
            set
            {
                // Only a real mode change acts, so repeated sets do not redo the layout or create
                // extra Graphics objects.
                if (value == true && _countMode == false)
                {
                    _countMode = true;
                    // Count mode moves the button up 5 pixels and makes it 5 taller, keeping the
                    // bottom edge at 305 and its X.
                    this.Location = new Point(this.Left, 254);
                    this.Size = new Size(80, 51);
                    label1.Visible = false;
                    if (_g == null)
                    {
                        // The Graphics is created once and kept for DrawCount; a paint puts the
                        // paint event's Graphics in its place while it draws.
                        _g = this.CreateGraphics();
                    }
                }
                else if (value == false && _countMode == true)
                {
                    // Leaving count mode restores the designer Y and size; the cached Graphics is
                    // kept.
                    this.Location = new Point(this.Left, 259);
                    this.Size = new Size(80, 46);
                    label1.Visible = true;
                    _countMode = false;
                }
            }
        }

        public override string Text
        {
            get
            {
                return label1.Text;
            }
            set
            {
                label1.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// The finalizer releases the cached Graphics when Dispose has not.
        /// </summary>
        ~VALBERIOButton()
        {
            if (_g != null)
                _g.Dispose();
        }

        public void BtnDown()
        {
            // Pressed and released looks are skipped in count mode so the painted count is left as
            // it is.
            if (this.CountMode == true)
            {
                return;
            }
            label1.BackColor = _selectColor;
            this.BackColor = _selectColor;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        }
        public void BtnUp()
        {
            if (this.CountMode == true)
            {
                return;
            }
            label1.BackColor = _backColor;
            this.BackColor = _backColor;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
        }

        /// <summary>
        /// Back and select colours are kept so BtnUp and BtnDown can restore them later.
        /// </summary>
        public void SetBtnColors(Color backColor, Color foreColor, Color selectColor)
        {
            _backColor = backColor;
            _selectColor = selectColor;
            label1.BackColor = backColor;
            label1.ForeColor = foreColor;
            this.BackColor = backColor;
        }

        public void SetCountData(int total)
        {
            // With AutoRefreshCount off, incoming counts are dropped and the old display stays.
            if (!AutoRefreshCount)
            {
                return;
            }
            // An empty current selects the two-line layout in DrawCount, with the total in a
            // larger font.
            this.current = String.Empty;
            this.total = total.ToString();
            this.Invalidate();
        }

        public void SetCountData(String current, int total)
        {
            if (!AutoRefreshCount)
            {
                return;
            }

            this.current = current;
            this.total = total.ToString();
            this.Invalidate();
        }

        public void DrawCount()
        {
            if (_g == null)
            {
                return;
            }
            using (StringFormat _sf = new StringFormat())
            {
                SolidBrush _solidBrush = new SolidBrush(Color.Black);
                try
                {
                using (var font = DPI.GetFontNoRef(10, FontStyle.Bold))
                {
                    _sf.Alignment = StringAlignment.Center;
                    // A null current also goes this way, since null is not equal to String.Empty.
                    if (current != String.Empty)
                    {
                        // Filling first clears the previous count; the 2-pixel margin leaves the
                        // border visible.
                        _g.FillRectangle(_solidBrush, 2, 2, Width - 4, Height - 4);
                        _solidBrush.Color = Color.White;
                        _g.DrawString(CountTitle, font, _solidBrush, this.Width / 2, 3, _sf);
                        _g.DrawString(current, font, _solidBrush, this.Width / 2, 17, _sf);
                        _g.DrawString(total, font, _solidBrush, this.Width / 2, 31, _sf);
                        // The line under the total is drawn as two halves from the centre, each
                        // half the measured text width.
                        current_w = (int)_g.MeasureString(total, font).Width;
                        _g.FillRectangle(_solidBrush, this.Width / 2, 32, current_w / 2, 1);
                        _g.FillRectangle(_solidBrush, this.Width / 2 - current_w / 2, 32, current_w / 2, 1);
                    }
                    else
                    {
                        using (var largeFont = DPI.GetFontNoRef( 12, FontStyle.Bold))
                        {
                            _g.FillRectangle(_solidBrush, 2, 2, Width - 4, Height - 4);
                            _solidBrush.Color = Color.White;
                            _g.DrawString(CountTitle, font, _solidBrush, this.Width / 2, 3, _sf);
                            _g.DrawString(total, largeFont, _solidBrush, this.Width / 2, 22, _sf);
                        }
                    }
                }
                }finally
                {
                    // The brush is disposed in finally so an exception while drawing does not leak
                    // it.
                    _solidBrush.Dispose();
                }
            }
        }
        /// <summary>
        /// 调整窗口大小，更新文字显示区域
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Size size = this.Size;
            label1.Width = size.Width;
            // The label is re-centred vertically whenever the size changes, including the
            // count-mode resize.
            label1.Location = new Point(0, size.Height / 2 - label1.Height / 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Outside count mode nothing is painted here; the label and back colour make up the
            // look.
            if (CountMode)
            {
                Graphics cached = _g;
                _g = e.Graphics;
                try { DrawCount(); }
                finally { _g = cached; }
            }
        }

        private void VALBERIOButton_MouseUp(object sender, MouseEventArgs e)
        {
            // Label-side mouse events are passed on as the button's own so listeners on the button
            // receive them.
            this.OnMouseUp(e);
        }

        private void VALBERIOButton_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && _g != null)
            {
                _g.Dispose();
                _g = null;
            }
            base.Dispose(disposing);
        }

        public VALBERIOButton()
        {
            InitializeComponent();
            // The designer font is replaced with a DPI font; the count defaults are set after
            // InitializeComponent.
            label1.Font = DPI.GetFont(12, FontStyle.Bold);
            CountTitle = "Fail";
            AutoRefreshCount = true;
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 20);
            this.label1.Text = "gznwstai";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VALBERIOButton_MouseDown);
            this.label1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VALBERIOButton_MouseUp);
            // 
            // VALBERIOButton
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "VALBERIOButton";
            this.Size = new System.Drawing.Size(80, 46);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
