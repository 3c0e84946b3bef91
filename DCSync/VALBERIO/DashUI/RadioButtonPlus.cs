/*
 * Radio button that carries a CaptureValue string. RBtnGroupBox reports the checked button's
 * CaptureValue as its Text, and checks the button whose CaptureValue matches a Text it is given.
 * The remaining members make the button usable through IRadioButtonPlus, IControl and IBase by
 * passing each call to the inherited RadioButton member.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    public class RadioButtonPlus : RadioButton, IRadioButtonPlus
    {
        /// <summary>
        /// The value is null until assigned. RBtnGroupBox.Text compares it with ==, so a null value
        /// only matches a null Text.
        /// </summary>
        private string _capturedValue;

        public string CaptureValue
        {
            get { return _capturedValue; }
            set { _capturedValue = value; }
        }

        /// <summary>
        /// Explicit, so the interface's Checked reads and writes the RadioButton property directly;
        /// setting it goes through the normal RadioButton check logic.
        /// </summary>
        bool IRadioButtonPlus.Checked
        {
            get { return Checked; }
            set { Checked = value; }
        }



        #region IControl Members

		/// <summary>
		/// Interface members not mapped here, such as BackColor, Font and Text, are satisfied by
		/// the public RadioButton members.
		/// </summary>
		bool VALBERIO.Common.IControl.Enabled { get { return Enabled; } set { Enabled = value; } }
		int VALBERIO.Common.IControl.Height { get { return Height; } set { Height = value; } }
		Point VALBERIO.Common.IControl.Location { get { return Location; } set { Location = value; } }
		Size VALBERIO.Common.IControl.Size { get { return Size; } set { Size = value; } }
		int VALBERIO.Common.IControl.TabIndex { get { return TabIndex; } set { TabIndex = value; } }
		bool VALBERIO.Common.IControl.TabStop { get { return TabStop; } set { TabStop = value; } }
		bool VALBERIO.Common.IControl.Visible { get { return Visible; } set { Visible = value; } }
		int VALBERIO.Common.IControl.Width { get { return Width; } set { Width = value; } }

		/// <summary>
		/// Handlers added through IControl land on the control's own events, so they fire along
		/// with every other subscriber.
		/// </summary>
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
