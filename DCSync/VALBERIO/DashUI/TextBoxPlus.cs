/*
 * Text box used as a lockable capture field. A linked picture box shows its lock state, Reset
 * restores a default value, and key handling suppresses Enter and the Up and Down arrows unless a
 * caller-supplied KeyPressAct decides otherwise. Enable and LockField both set ReadOnly, which
 * Unlocked and Reset then read, so the lock state governs whether Reset writes anything.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace VALBERIO.DashUI
{
    public class TextBoxPlus : TextBox, ITextBoxPlus
    {
        private IPictureBoxPlus _pbxIndex;
        private int _focusIndex;
		private string _defaultValue;
		private Func<ITextBoxPlus, char, bool> _keyPressAct;

        /// <summary>
        /// Starting from an empty string means Reset clears the field, rather than assigning null,
        /// when no default was set.
        /// </summary>
        public TextBoxPlus()
        {
            DefaultValue = string.Empty;
        }

        #region IFocusField Members

        public IPictureBoxPlus PbxIndex
        {
            get { return _pbxIndex; }
            set { _pbxIndex = value; }
        }

        public int FocusIndex
        {
            get { return _focusIndex; }
            set { _focusIndex = value; }
        }
       #endregion

        #region ICaptureField Members
		public string DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		public Func<ITextBoxPlus, char, bool> KeyPressAct
		{
			get { return _keyPressAct; }
			set { _keyPressAct = value; }
		}

		public bool Unlocked()
		{
			return !ReadOnly;
		}

		/// <summary>
		/// Read-only fields keep their text; the return value tells the caller whether the reset
		/// happened.
		/// </summary>
		public bool Reset()
		{
			if (!ReadOnly)
			{
				Text = DefaultValue;
				return true;
			}
			return false;
		}

        /// <summary>
        /// Enabling also allows editing, while disabling makes the field read-only and grey. When a
        /// picture box is linked, its image is set to unlocked in both cases.
        /// </summary>
        public void Enable(bool enable)
        {
            Enabled = enable;
            ReadOnly = !enable;
            BackColor = enable ? Color.White : Color.DarkGray;
            if (PbxIndex != null)
                PbxIndex.Lock(false);
        }

        /// <summary>
        /// Returns false and changes nothing when the field is disabled or has no linked picture
        /// box. Otherwise, locking shows the lock image, colors the field orange and makes it
        /// read-only, and unlocking restores white and editability.
        /// </summary>
        public bool LockField(bool lockField)
        {
            if (!Enabled || PbxIndex == null)
                return (false);
            if (lockField)
            {
                PbxIndex.Lock(true);
                BackColor = Color.Orange;
            }
            else
            {
                PbxIndex.Lock(false);
                BackColor = Color.White;
            }
            ReadOnly = lockField;
            return true;
        }
        #endregion

        #region KeyEvent Members
        /// <summary>
        /// Enter is marked handled first. When KeyPressAct is set, its result replaces that flag,
        /// so it can let Enter through by returning false or swallow any other key by returning
        /// true. Base runs last, so KeyPress subscribers see the final flag.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r') e.Handled = true;
			if (KeyPressAct != null)
				e.Handled = KeyPressAct(this, e.KeyChar);
			base.OnKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Up and Down are marked handled before base raises KeyUp, and OnKeyDown does the same
			// for KeyDown, so subscribers receive these keys with Handled already true.
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) e.Handled = true;
			base.OnKeyUp(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) e.Handled = true;
			base.OnKeyDown(e);
		}
		#endregion


		/// <summary>
		/// Explicit members route ITextBoxPlus calls to the TextBox's own ReadOnly, SelectionStart
		/// and SelectAll.
		/// </summary>
		bool ITextBoxPlus.ReadOnly
		{
			get { return this.ReadOnly; }
			set { this.ReadOnly = value; }
		}
		
		int ITextBoxPlus.SelectionStart
		{
			get { return this.SelectionStart; }
			set { this.SelectionStart = value; }
		}
		void ITextBoxPlus.SelectAll()
		{
			SelectAll();
		}

		#region IControl Members
		bool VALBERIO.Common.IControl.Enabled { get { return Enabled; } set { Enabled = value; } }
		int VALBERIO.Common.IControl.Height { get { return Height; } set { Height = value; } }
		Point VALBERIO.Common.IControl.Location { get { return Location; } set { Location = value; } }
		Size VALBERIO.Common.IControl.Size { get { return Size; } set { Size = value; } }
		int VALBERIO.Common.IControl.TabIndex { get { return TabIndex; } set { TabIndex = value; } }
		bool VALBERIO.Common.IControl.TabStop { get { return TabStop; } set { TabStop = value; } }
		bool VALBERIO.Common.IControl.Visible { get { return Visible; } set { Visible = value; } }
		int VALBERIO.Common.IControl.Width { get { return Width; } set { Width = value; } }

		event EventHandler VALBERIO.Common.IControl.Click { add { Click += value; } remove { Click -= value; } }
		event EventHandler VALBERIO.Common.IControl.DoubleClick { add { DoubleClick += value; } remove { DoubleClick -= value; } }
		event EventHandler VALBERIO.Common.IControl.GotFocus { add { GotFocus += value; } remove { GotFocus -= value; } }
		event KeyPressEventHandler VALBERIO.Common.IControl.KeyPress { add { KeyPress += value; } remove { KeyPress -= value; } }
		event KeyEventHandler VALBERIO.Common.IControl.KeyUp { add { KeyUp += value; } remove { KeyUp -= value; } }
		event EventHandler VALBERIO.Common.IControl.LostFocus { add { LostFocus += value; } remove { LostFocus -= value; } }
		event MouseEventHandler VALBERIO.Common.IControl.MouseMove { add { MouseMove += value; } remove { MouseMove -= value; } }
		event MouseEventHandler VALBERIO.Common.IControl.MouseUp { add { MouseUp += value; } remove { MouseUp -= value; } }

		IAsyncResult VALBERIO.Common.IControl.BeginInvoke(Delegate method) { return BeginInvoke(method); }
		void VALBERIO.Common.IControl.BringToFront() { BringToFront(); }
		bool VALBERIO.Common.IControl.Focus() { return Focus(); }
		void VALBERIO.Common.IControl.Hide() { Hide(); }
		void VALBERIO.Common.IControl.SendToBack() { SendToBack(); }
		void VALBERIO.Common.IControl.Show() { Show(); }
		#endregion
		#region IBase Members
		object VALBERIO.Common.IBase.Tag { get { return Tag; } set { Tag = value; } }
		#endregion


	}
}
