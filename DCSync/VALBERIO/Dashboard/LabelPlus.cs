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
	/// <summary>Simple label but with a border.
	/// </summary>
	public class LabelPlus : LabelPlusAbs, ICaptureField
	{
		private Pen foreColorPen;

		public LabelPlus()
		{
			foreColorPen = new Pen(Color.Black);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The border is drawn after the base paint and inset by one pixel so it fits inside
			// the client area.
			e.Graphics.DrawRectangle(foreColorPen, 0, 0, Width - 1, Height - 1);
		}

		/// <summary>Reset the caption value.
		/// </summary>
		/// <returns>Always returns true.</returns>
		public override bool Reset()
		{
			AppFieldInfo info = Tag as AppFieldInfo;
			if (info.DefaultValType == DefaultValType.Text)
				Text = info.DefaultValue;
			else if (info.DefaultValType == DefaultValType.CustomFormat)
				Text = info.GetCustomFormatString();
			else
				Text = string.Empty;
			return true;
		}

		object ICaptureField.Tag { get { return Tag; } }
	}
}
