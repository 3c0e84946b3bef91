/*
 * Container control that hosts a group of RadioButtonPlus buttons and acts as one capture field.
 * Its Text is the CaptureValue of the checked button, and setting Text checks the button with that
 * value. SetRadioButtons must run before NeedData or Text is used, because the button array stays
 * null until then. FocusIndex and MinLength are only stored here, and MinLength decides what Reset
 * returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{

    public class RBtnGroupBox : UserControl, IRBtnGroupBox
    {
        private IRadioButtonPlus[] _rBtns;
        private int _focusIndex;
        private int _minLength;
        private IContainer components;

        public RBtnGroupBox()
        {
            InitializeComponent();
        }

        public IRadioButtonPlus[] RBtns
        {
            get { return _rBtns; }
        }

        #region IFocusField Members

        public int FocusIndex
        {
            get { return _focusIndex; }
            set { _focusIndex = value; }
        }

        public int MinLength
        {
            get { return _minLength; }
            set { _minLength = value; }
        }

        #endregion

        /// <summary>
        /// Each button is added as a child of this control before the list is copied to an array,
        /// so later changes to the caller's list do not affect the group.
        /// </summary>
        public void SetRadioButtons(List<IRadioButtonPlus> rBtns)
        {
            foreach (IRadioButtonPlus cntl in rBtns)
            {
				CntlHelp.Add(this, cntl);
            }
            _rBtns = rBtns.ToArray();
        }

        /// <summary>
        /// Returns true when no button is checked. The cast to RadioButton requires every element
        /// to derive from it.
        /// </summary>
        public bool NeedData()
        {
            foreach (IRadioButtonPlus rBtn in _rBtns)
                if (((RadioButton)rBtn).Checked)
                    return false;
            return true;
        }

        public bool Unlocked()
        {
            return true;
        }

        /// <summary>
        /// Reset clears nothing; it only reports true when MinLength is above zero.
        /// </summary>
        public bool Reset()
        {
            if (MinLength > 0)
                return true;
            return false;
        }

        /// <summary>
        /// The getter returns the first checked button's value, and an empty string means none is
        /// checked. The setter changes nothing when no value matches. If the buttons share one
        /// container with AutoCheck on, checking one clears the others, so when two buttons share a
        /// value the later one ends checked. Both loops cast to RadioButtonPlus, so only that type
        /// may be in the array.
        /// </summary>
        public override string Text
        {
            get
            {
                foreach (RadioButtonPlus rBtn in _rBtns)
                    if (rBtn.Checked)
                        return rBtn.CaptureValue;
                return string.Empty;
            }
            set
            {
                foreach (RadioButtonPlus rBtn in _rBtns)
                    if (rBtn.CaptureValue == value)
                        rBtn.Checked = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoScaleMode None keeps the buttons' positions and sizes from being rescaled
        /// automatically.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

		#region IControl Members
		/// <summary>
		/// Explicit IControl and IBase members forward to the UserControl members of the same name.
		/// </summary>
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
