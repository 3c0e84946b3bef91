using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// Fixed 240x305 layout: a 20 px title strip on top and three 80x46 buttons side by side at Y
    /// 259, so the buttons end exactly on the 305 px bottom edge.
    /// </summary>
    public class VALBERIOApp : UserControl,IAppView
    {
        private IContainer components;
        private LabelEx titleLabel;
        private VALBERIOButton valberioButton1;
        private VALBERIOButton valberioButton2;
        private VALBERIOButton valberioButton3;

        public VALBERIOApp()
        {
            this.InitializeComponent();
            // Set after InitializeComponent so this font replaces whatever the designer code
            // assigned.
            titleLabel.Font = VALBERIO.Common.CEDraw.GetFont(12f, FontStyle.Bold);
        }

        public Label TitleLabel { get { return titleLabel; } }
        public VALBERIOButton VALBERIOButton1 { get { return valberioButton1; } }
        public VALBERIOButton VALBERIOButton2 { get { return valberioButton2; } }
        public VALBERIOButton VALBERIOButton3 { get { return valberioButton3; } }

        protected virtual void VALBERIOApp_MouseMove(object sender, MouseEventArgs e)
        {
            // Any mouse movement over the panel resets Delay.Btn to zero. The check skips the
            // write when it is already zero.
            if (VALBERIO.Common.Delay.Btn == 0) return;
            VALBERIO.Common.Delay.Btn = 0;
        }

        /// <summary>
        /// Texts are passed straight to the buttons' labels, left to right.
        /// </summary>
        public void SetVALBERIOBtnNames(string n1, string n2, string n3)
        {
            valberioButton1.Text = n1;
            valberioButton2.Text = n2;
            valberioButton3.Text = n3;
        }

        protected override void Dispose(bool disposing) { if (disposing && (this.components != null)) this.components.Dispose(); base.Dispose(disposing); }

        private void InitializeComponent()
        {
            this.titleLabel = new VALBERIO.DashUI.LabelEx();
            this.valberioButton1 = new VALBERIO.DashUI.VALBERIOButton();
            this.valberioButton2 = new VALBERIO.DashUI.VALBERIOButton();
            this.valberioButton3 = new VALBERIO.DashUI.VALBERIOButton();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.BackColor = Color.Black;
            this.titleLabel.ForeColor = Color.White;
            this.titleLabel.Location = new Point(0, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new Size(240, 20);
            this.titleLabel.Tag = "title";
            this.titleLabel.Text = "label1";
            this.titleLabel.TextAlign = ContentAlignment.TopCenter;
            // 
            // valberioButton3
            // 
            this.valberioButton3.AutoRefreshCount = true;
            this.valberioButton3.BackColor = Color.Black;
            this.valberioButton3.CountTitle = "REFRESH";
            this.valberioButton3.ForeColor = Color.White;
            this.valberioButton3.Location = new Point(160, 259);
            this.valberioButton3.Name = "valberioButton3";
            this.valberioButton3.Size = new Size(80, 46);
            this.valberioButton3.TabIndex = 33;
            this.valberioButton3.TabStop = false;
            this.valberioButton3.Tag = 3;
            // 
            // valberioButton2
            // 
            this.valberioButton2.AutoRefreshCount = true;
            this.valberioButton2.BackColor = Color.Black;
            this.valberioButton2.CountTitle = "REFRESH";
            this.valberioButton2.ForeColor = Color.White;
            this.valberioButton2.Location = new Point(80, 259);
            this.valberioButton2.Name = "valberioButton2";
            this.valberioButton2.Size = new Size(80, 46);
            this.valberioButton2.TabIndex = 32;
            this.valberioButton2.TabStop = false;
            this.valberioButton2.Tag = 2;
            // 
            // valberioButton1
            // 
            this.valberioButton1.AutoRefreshCount = true;
            this.valberioButton1.BackColor = Color.Black;
            this.valberioButton1.CountTitle = "REFRESH";
            this.valberioButton1.ForeColor = Color.White;
            this.valberioButton1.Location = new Point(0, 259);
            this.valberioButton1.Name = "valberioButton1";
            this.valberioButton1.Size = new Size(80, 46);
            this.valberioButton1.TabIndex = 31;
            this.valberioButton1.TabStop = false;
            this.valberioButton1.Tag = 1;
            // 
            // VALBERIOApp
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.valberioButton3);
            this.Controls.Add(this.valberioButton2);
            this.Controls.Add(this.valberioButton1);
            this.Controls.Add(this.titleLabel);
            this.Name = "VALBERIOApp";
            this.Size = new Size(240, 305);
            this.MouseMove += new MouseEventHandler(VALBERIOApp_MouseMove);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// These explicit members forward to the Control members, so the panel can be handled
        /// through IControl. CntlHelp casts such objects back to Control.
        /// </summary>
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
