/*
 * Picture box that shows a lock or unlock image and raises MouseUpAct after each mouse-up, linked
 * to a text box through TbxIndex. TextBoxPlus drives the image through Lock when its field is
 * locked, unlocked or enabled. The explicit interface members expose the inherited control members
 * through IControl and IBase.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    public class PictureBoxPlus : PictureBox, IPictureBoxPlus
    {
        public PictureBoxPlus()
        {
        }


		/// <summary>
		/// Both images are static, so they are created once and shared by every instance.
		/// </summary>
		private static Image _imageUnlock = DashImages.BkU0();
		private static Image _imageLock = DashImages.BkL0();
        public ITextBoxPlus TbxIndex {get; set;}

		public event EventHandler MouseUpAct;
 
		public void Lock(bool yes)
		{
            Image = yes ? _imageLock : _imageUnlock;
		}

		/// <summary>
		/// Base handling runs first, so ordinary MouseUp subscribers are notified before
		/// MouseUpAct, which receives the same event arguments.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (MouseUpAct != null)
				MouseUpAct(this, e);
		}


		/// <summary>
		/// BeginInit and EndInit do nothing; calls to them are accepted and ignored.
		/// </summary>
		public void BeginInit()
		{
		}
		public void EndInit()
		{
		}

		#region IControl Members
		/// <summary>
		/// Each explicit member passes straight through to the same-named inherited member.
		/// Interface members not listed here, such as BackColor and Font, are met by public
		/// inherited members.
		/// </summary>
		bool VALBERIO.Common.IControl.Enabled { get { return Enabled; } set { Enabled = value; } }
		int VALBERIO.Common.IControl.Height { get { return Height; } set { Height = value; } }
		Point VALBERIO.Common.IControl.Location { get { return Location; } set { Location = value; } }
		Size VALBERIO.Common.IControl.Size { get { return Size; } set { Size = value; } }
		int VALBERIO.Common.IControl.TabIndex { get { return TabIndex; } set { TabIndex = value; } }
		bool VALBERIO.Common.IControl.TabStop { get { return TabStop;  } set { TabStop = value; } }
		bool VALBERIO.Common.IControl.Visible { get { return Visible; } set { Visible = value; } }
		int VALBERIO.Common.IControl.Width{ get { return Width; } set { Width = value; } }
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
