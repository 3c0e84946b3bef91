using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VALBERIO.Sync;
using VALBERIO.Xml;


namespace VALBERIO.Dashboard
{
	/// <summary>Base data for LabelPlus.
	/// </summary>
	public abstract class LabelPlusAbs : Control, IFocusField
	{
		public LabelPlusAbs()
		{
			// Text is interned, so a reference compare in the Text setter can skip redraws for
			// equal strings.
			Text = string.Intern(string.Empty);
			m_foreColorBrush = new SolidBrush(ForeColor);
		}

		public bool UseScanner { get { return false; } }

		protected SolidBrush m_foreColorBrush = null;

		private int focusIndex;

		public int FocusIndex
		{
			get { return focusIndex; }
			set { focusIndex = value; }
		}

		/// <summary>Always false; can't set focus to a LabelPlus.
		/// </summary>
		/// <returns>False.</returns>
		public bool NeedData() { return false; }

		/// <summary>Always true regardless of locked state.
		/// </summary>
		/// <returns>True.</returns>
		public bool Unlocked() { return true; }

		public virtual bool Reset()
		{
			return true;
		}

		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				if (m_foreColorBrush != null)
					m_foreColorBrush.Dispose();
				// The brush is rebuilt on each colour change because OnPaint draws with the brush,
				// not with ForeColor.
				m_foreColorBrush = new SolidBrush(ForeColor);
			}
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				if (!object.ReferenceEquals(Text, value))
				{
					base.Text = string.Intern(value);
					Invalidate();
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			RectangleF rect = new RectangleF(3, 2, Width, Height);
			e.Graphics.DrawString(Text, Font, m_foreColorBrush, rect);
		}

		#region IControl Members
		//Explicit interface member implementation allows the class to only indicate support for the interface.

		bool IFocusField.Enabled
		{
			get { return this.Enabled; }
			set { this.Enabled = value; }
		}

		bool IFocusField.Focus() { return this.Focus(); }

		IAsyncResult IFocusField.BeginInvoke(Delegate d) { return this.BeginInvoke(d); }

		Control IFocusField.Parent { get { return this.Parent; } }

		object IFocusField.Tag { get { return this.Tag; } }

		#endregion IControl Members
	}
}
