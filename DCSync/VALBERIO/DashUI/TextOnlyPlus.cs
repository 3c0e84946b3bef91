/*
 * Control deriving from LabelPlusAbs that adds no behaviour of its own; it only makes the
 * inherited members reachable through IControl and IBase. Each explicit member below passes
 * straight to the same-named inherited member, so behaviour through the interface matches direct
 * use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    public class TextOnlyPlus : LabelPlusAbs, ITextOnlyPlus
    {
        #region IControl Members

		/// <summary>
		/// Properties read and write the inherited values directly, so a value set through IControl
		/// is the same value read through the class.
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
		/// Adding or removing a handler through IControl subscribes it to, or removes it from, the
		/// inherited event itself.
		/// </summary>
		event EventHandler VALBERIO.Common.IControl.Click { add { Click += value; } remove { Click -= value; } }
		event EventHandler VALBERIO.Common.IControl.DoubleClick { add { DoubleClick += value; } remove { DoubleClick -= value; } }
		event EventHandler VALBERIO.Common.IControl.GotFocus { add { GotFocus += value; } remove { GotFocus -= value; } }
		event KeyPressEventHandler VALBERIO.Common.IControl.KeyPress { add { KeyPress += value; } remove { KeyPress -= value; } }
		event KeyEventHandler VALBERIO.Common.IControl.KeyUp { add { KeyUp += value; } remove { KeyUp -= value; } }
		event EventHandler VALBERIO.Common.IControl.LostFocus { add { LostFocus += value; } remove { LostFocus -= value; } }
		event MouseEventHandler VALBERIO.Common.IControl.MouseMove { add { MouseMove += value; } remove { MouseMove -= value; } }
		event MouseEventHandler VALBERIO.Common.IControl.MouseUp { add { MouseUp += value; } remove { MouseUp -= value; } }

		/// <summary>
		/// BeginInvoke returns the inherited call's IAsyncResult unchanged.
		/// </summary>
		IAsyncResult VALBERIO.Common.IControl.BeginInvoke(Delegate method) { return BeginInvoke(method); }
		void VALBERIO.Common.IControl.BringToFront() { BringToFront(); }
		bool VALBERIO.Common.IControl.Focus() { return Focus(); }
		void VALBERIO.Common.IControl.Hide() { Hide(); }
		void VALBERIO.Common.IControl.SendToBack() { SendToBack(); }
		void VALBERIO.Common.IControl.Show() { Show(); }
		#endregion
		#region IBase Members
		/// <summary>
		/// Tag maps to the inherited Tag, so a value stored through IBase is the one read through
		/// the class.
		/// </summary>
		object VALBERIO.Common.IBase.Tag { get { return Tag; } set { Tag = value; } }
		#endregion


	}
}
