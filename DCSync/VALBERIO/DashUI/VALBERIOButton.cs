using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public class VALBERIOButton : UserControl, IAMLButton
    {

        Color buttonColor = Color.Black;
        Color selectColor = Color.FromArgb(120, 120, 120);
        private bool countMode = false;
        /// <summary>
        /// Created once, when count mode is first entered. It is kept after leaving count mode and
        /// released by Dispose, or else by the finalizer. DrawCount draws only through it; a paint
        /// puts the paint event's Graphics in its place while it draws.
        /// </summary>
        Graphics g;
        int countLen=0;
        string current = null;
        string total = null;
        bool autoRefresh = false;
        string refreshTitle = null;
        Action<bool> pressed = null;
        private IContainer components;
        private Label label1;

        public VALBERIOButton()
        {
            InitializeComponent();
            label1.Font = CEDraw.GetFont(12f, FontStyle.Bold);
            // Defaults are set so that SetCountData takes effect without any further setup.
            CountTitle = "REFRESH";
            AutoRefreshCount = true;
        }

        public bool AutoRefreshCount { get { return this.autoRefresh; } set { this.autoRefresh = value; } }
        public string CountTitle { get { return this.refreshTitle; } set { this.refreshTitle = value; } }


        public Action<bool> Pressed { get { return this.pressed; } set { this.pressed = value; } }

        /// <summary>
        /// Repeated sets of the same value do nothing. Entering count mode moves the button up 5 px
        /// and makes it 5 px taller (254+51 = 305 = 259+46), so its bottom edge stays in place
        /// while the label is hidden. The button keeps its X.
        /// </summary>
        public bool CountMode
        {
            get { return this.countMode; }
            set
            {
                if (value)
                {
                    if (countMode == false)
                    {
                        countMode = true;
                        Location = new Point(Left, 254);
                        Size = new Size(80, 51);
                        label1.Visible = false;
                        if (g == null)
                            g = this.CreateGraphics();
                    }
                }
                else
                {
                    if (countMode == true)
                    {
                        Location = new Point(Left, 259);
                        Size = new Size(80, 46);
                        label1.Visible = true;
                        countMode = false;
                    }
                }
            }
        }

        public override string Text { get { return label1.Text; } set { label1.Text = value; } }

        /// <summary>
        /// Releases the cached Graphics that CountMode created.
        /// </summary>
        ~VALBERIOButton() { if (g != null) g.Dispose(); }

        public void BtnDown()
        {
            // Ignored in count mode so the pressed colours do not paint over the count display.
            if (countMode) return;
            label1.BackColor = selectColor;
            BackColor = selectColor;
            BorderStyle = BorderStyle.Fixed3D;
        }

        public void BtnUp()
        {
            if (countMode) return;
            label1.BackColor = buttonColor;
            BackColor = buttonColor;
            BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// backColor is restored by BtnUp and selectColor is used by BtnDown. foreColor affects
        /// only the label.
        /// </summary>
        public void SetBtnColors(Color backColor, Color foreColor, Color selectColor)
        {
            buttonColor = backColor;
            this.selectColor = selectColor;
            label1.BackColor = backColor;
            label1.ForeColor = foreColor;
            BackColor = backColor;
        }

        public void SetBtnFont(Font font)
        {
            label1.Font = font;
        }

        /// <summary>
        /// Updated the VALBERIOButton if a new total is reported
        /// </summary>
        /// <param name="total"> This should always be positive</param>
        public void SetCountData(string total)
        {
            // An empty current selects the single-total layout in DrawCount. While
            // AutoRefreshCount is false, every SetCountData call is ignored.
            if (!autoRefresh) return;
            this.current = string.Empty;
            this.total = total;
            Invalidate();
        }
        /// <summary>
        /// Updated the VALBERIOButton if a new total is reported
        /// </summary>
        /// <param name="total"> This should always be positive</param>
        public void SetCountData(int total)
        {
            // Formatted with ToString, so a negative value is drawn with its sign.
            SetCountData(total.ToString());
        }

        /// <summary>
        /// Updated the VALBERIOButton if a new total is reported
        /// </summary>
        /// <param name="total"> This should always be positive</param>
        public void SetCountData(string current, int total)
        {
            if (!autoRefresh) return;
            // Any current other than an empty string, including null, selects the three-line
            // layout. current starts as null, so that layout is used until the first update.
            this.current = current;
            this.total = total.ToString();
            Invalidate();
        }

        /// <summary>
        /// Does nothing until count mode has been entered once. The background is filled black
        /// regardless of SetBtnColors. The brush is then switched to white for the text.
        /// </summary>
        public void DrawCount()
        {
            if (g == null) return;
            using (StringFormat sf = new StringFormat())
            {
                SolidBrush brsh = new SolidBrush(Color.Black);
                try
                {
                    using (Font f = CEDraw.GetFontNoRef(10f, FontStyle.Bold))                    
                    {
                        sf.Alignment = StringAlignment.Center;
                        if (current != string.Empty)
                        {
                            g.FillRectangle(brsh, 2, 2, Width - 4, Height - 4);
                            brsh.Color = Color.White;
                            g.DrawString(CountTitle, f, brsh, Width / 2, 3, sf);
                            g.DrawString(current, f, brsh, Width / 2, 17, sf);
                            g.DrawString(total, f, brsh, Width / 2, 31, sf);
                            // The 1 px line at Y 32 spans the measured width of total, centred in
                            // two halves. Example: width 80 and countLen 20 give 30..40 plus
                            // 40..50. With an odd countLen such as 21, integer halves of 10 leave
                            // it 1 px short.
                            this.countLen = (int)g.MeasureString(total, f).Width;
                            g.FillRectangle(brsh, Width / 2, 32, countLen / 2, 1);
                            g.FillRectangle(brsh, Width / 2 - countLen / 2, 32, countLen / 2, 1); //Center line for even spacing
                        }
                        else
                        {
                            // Single-total layout: 10 pt title, then the total in 12 pt at Y 22.
                            using (Font f2 = CEDraw.GetFontNoRef(12f, FontStyle.Bold))
                            {
                                g.FillRectangle(brsh, 2, 2, Width - 4, Height - 4);
                                brsh.Color = Color.White;
                                g.DrawString(CountTitle, f, brsh, Width / 2, 3, sf);
                                g.DrawString(total, f2, brsh, Width / 2 , 22, sf);
                            }
                        }
                    }
                }
                finally { brsh.Dispose(); }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            var size = Size;
            label1.Width = size.Width;
            // Centres the label vertically. Example: height 46 and label height 20 give Y 13,
            // which matches the designer value. A height of 51 gives Y 15.
            label1.Location = new Point(0, size.Height / 2 - label1.Height / 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Outside count mode nothing is drawn here, and the child label carries the text.
            if (countMode)
            {
                Graphics cached = g;
                g = e.Graphics;
                try { DrawCount(); }
                finally { g = cached; }
            }
        }
        void VALBERIOButton_MouseUp(object sender, MouseEventArgs e) { this.OnMouseUp(e); }
        void VALBERIOButton_MouseDown(object sender, MouseEventArgs e) { this.OnMouseDown(e); }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Reports press state: true on mouse down and false on mouse up. It is called after
            // the base raises the normal mouse event.
            if (this.Pressed != null) this.Pressed(true);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (this.Pressed != null) this.Pressed(false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) this.components.Dispose();
            if (disposing && g != null) { g.Dispose(); g = null; }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = Color.White;
            this.label1.Location = new Point(0, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(80, 20);
            this.label1.Text = "label1";
            this.label1.TextAlign = ContentAlignment.TopCenter;
            this.label1.MouseDown += new MouseEventHandler(this.VALBERIOButton_MouseDown);
            this.label1.MouseUp += new MouseEventHandler(this.VALBERIOButton_MouseUp);
            // 
            // VALBERIOButton
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.Controls.Add(this.label1);
            this.ForeColor = Color.White;
            this.Name = "VALBERIOButton";
            this.Size = new Size(80, 46);
            this.ResumeLayout(false);

        }

        bool VALBERIO.Common.IControl.Enabled { get { return this.Enabled; } set { this.Enabled = value; } }
        int VALBERIO.Common.IControl.Height { get { return this.Height; } set { this.Height = value; } }
        Point VALBERIO.Common.IControl.Location { get { return this.Location; } set { this.Location = value; } }
        Size VALBERIO.Common.IControl.Size { get { return this.Size; } set { this.Size = value; } }
        int VALBERIO.Common.IControl.TabIndex { get { return this.TabIndex; } set { this.TabIndex = value; } }
        bool VALBERIO.Common.IControl.TabStop { get { return this.TabStop; } set { this.TabStop = value; } }
        bool VALBERIO.Common.IControl.Visible { get { return this.Visible; } set { this.Visible = value; } }
        int VALBERIO.Common.IControl.Width { get { return this.Width; } set { this.Width = value; } }
        event EventHandler VALBERIO.Common.IControl.Click { add { this.Click += value; } remove { this.Click -= value; } }
        event EventHandler VALBERIO.Common.IControl.DoubleClick { add { this.DoubleClick += value; } remove { this.DoubleClick -= value; } }
        event EventHandler VALBERIO.Common.IControl.GotFocus { add { this.GotFocus += value; } remove { this.GotFocus -= value; } }
        event KeyPressEventHandler VALBERIO.Common.IControl.KeyPress { add { this.KeyPress += value; } remove { this.KeyPress -= value; } }
        event KeyEventHandler VALBERIO.Common.IControl.KeyUp { add { this.KeyUp += value; } remove { this.KeyUp -= value; } }
        event EventHandler VALBERIO.Common.IControl.LostFocus { add { this.LostFocus += value; } remove { this.LostFocus -= value; } }
        event MouseEventHandler VALBERIO.Common.IControl.MouseMove { add { this.MouseMove += value; } remove { this.MouseMove -= value; } }
        event MouseEventHandler VALBERIO.Common.IControl.MouseUp { add { this.MouseUp += value; } remove { this.MouseUp -= value; } }
        IAsyncResult VALBERIO.Common.IControl.BeginInvoke(Delegate method) { return this.BeginInvoke(method); }
        void VALBERIO.Common.IControl.BringToFront() { this.BringToFront(); }
        bool VALBERIO.Common.IControl.Focus() { return this.Focus(); }
        void VALBERIO.Common.IControl.Hide() { this.Hide(); }
        void VALBERIO.Common.IControl.SendToBack() { this.SendToBack(); }
        void VALBERIO.Common.IControl.Show() { this.Show(); }
        object VALBERIO.Common.IBase.Tag { get { return this.Tag; } set { this.Tag = value; } }
    }
}
