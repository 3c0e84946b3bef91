/*
 * A LabelPlusAbs that frames its text with a one-pixel black border and can be reset to a stored
 * default. The border is painted after the base draws the text. Reset writes DefaultValue through
 * the Text setter, which redraws only on a change, and the IControl and IBase members forward to
 * the control's own.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public class LabelPlus : LabelPlusAbs, ILabelPlus
    {
        #region Class variables
        /// <summary>
        /// Pen for the border; it is owned by this label and released in Dispose.
        /// </summary>
        Pen blackBorder;
        string myDefaultValue;

        #endregion

        #region Constructor
        public LabelPlus()
        {           
            this.DefaultValue = string.Empty;
            // The border pen is created once, reused on every paint and disposed with the label.
            this.blackBorder = new System.Drawing.Pen(System.Drawing.Color.Black);

        }
        #endregion

        #region properties
        
        
        /// <summary>
        /// Text that Reset puts back; it starts empty, so until it is set Reset clears the label.
        /// </summary>
        public string DefaultValue
        {
            get { return myDefaultValue; }
            set { myDefaultValue = value; }
        }
        #endregion

        #region events
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            // The frame is drawn after the text so it sits on top. Width - 1 and Height - 1 keep a
            // one-pixel pen inside the control: on a label 100 wide, the frame spans x = 0 to x =
            // 99.
            e.Graphics.DrawRectangle(blackBorder, 0, 0, this.Width - 1, this.Height - 1);
        }

        protected override void Dispose(bool disposing)
        {
            // The pen is disposed only on an explicit Dispose, not when called from a finalizer.
            if (disposing)
                blackBorder.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Goes through the Text setter, so the label repaints only if the text actually changes.
        /// </summary>
        public override bool Reset()
        {
            this.Text = this.DefaultValue;
            return true;
        }

        #endregion

        #region Interface Properties
        /// <summary>
        /// this.X inside these explicit members names the control's own property, so there is no
        /// recursion.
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
        /// Handlers go straight onto the control's own events, so adding and removing work through
        /// either route.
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

        #region mirror interface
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
}
