/*
 * Defines the shared control contracts. IBase carries a Tag object and Text. IControl adds the
 * layout, color, focus, visibility and input-event members of a Windows Forms control, plus
 * disposal. The DashUI controls implement IControl by mapping its members onto the same-named
 * members of the control they derive from.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Common;

namespace VALBERIO.Common
{
    public interface IBase
    {
		object Tag { get; set; }
		string Text { get; set; }
    }

	public interface IControl : IBase, IDisposable
	{
		Color BackColor { get; set; }
		bool Enabled { get; set; }
		bool Focused { get; }
		Font Font { get; set; }
		Color ForeColor { get; set; }
		int Height { get; set; }
		/// <summary>
		/// InvokeRequired and BeginInvoke let callers move work onto the control's UI thread
		/// without knowing the concrete type.
		/// </summary>
		bool InvokeRequired { get; }
		Point Location { get; set; }
		Size Size	{ get; set; }
		int TabIndex { get; set; }
		bool TabStop { get; set; }
		bool Visible { get; set; }
		int Width	{ get; set; }

		event EventHandler Click;
		event EventHandler DoubleClick;
		event EventHandler GotFocus;
		event KeyPressEventHandler KeyPress;
		event KeyEventHandler KeyUp;
		event EventHandler LostFocus;
		event MouseEventHandler MouseMove;
		event MouseEventHandler MouseUp;

		//These should be easy to pull in from the Control type
		IAsyncResult BeginInvoke(Delegate method);
		void BringToFront();
		bool Focus();
		void Hide();
		void SendToBack();
		void Show();
	}
}
