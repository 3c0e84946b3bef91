/*
 * Draws a dashboard tile whose design is a pair of arrows instead of the base class's striped
 * lines. A bar with a right-pointing head runs along the top, and a mirrored bar with a
 * left-pointing head runs along the bottom. When Licensed is true the top arrow is lime green and
 * the bottom one red; otherwise both arrows and the caption are gray. The base class calls
 * GetFontColor and PaintDesign only while ReInit renders its cached bitmap, so a change to
 * Licensed shows only after ReInit runs again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;

namespace VALBERIO.DashUI
{
	public class AppButtonDCUplink : CntrlAppButton, IBase, IControl, IAppTile, IDCUplinkTile
	{
		/// <summary>
		/// Read only while the tile is rendered; the setter does not re-render or repaint.
		/// </summary>
		bool _Licensed;
		
		public AppButtonDCUplink()
		{
		}
		
		public bool Licensed
		{
			get { return _Licensed; }
			set { _Licensed = value; }
		}
		
		protected override Color GetFontColor()
		{
			if (!Licensed)
				return Color.Gray;
			else
				return base.GetFontColor();
		}
		
		protected override void PaintDesign(Graphics g)
		{
			PaintArrows(g, 2);
		}
		
		private void PaintArrows(Graphics g, int phase)
		{
			Color c;
			if (Licensed)
				c = Color.LimeGreen;
			else
				c = Color.Gray;
			SolidBrush brush = new SolidBrush(c);
			
			try
			{
				// Here arrowX and arrowY hold y coordinates and gap holds the x of the arrow tip.
				// For a 72x68 tile: arrowX 20, gap 58, arrowLongEnd 49, arrowY 11, rectWidth 35,
				// so the top bar spans x 14..49 at y 17..20.
				int offset = 14, offsety = 17, thickness = 3, cornerSize = 9;
				
				int arrowX = offsety + thickness, gap = offset + this.Width - offset * 2,
				    arrowLongEnd = gap - cornerSize, arrowY = arrowX - cornerSize, rectWidth = arrowLongEnd - offset;
				
				Rectangle thickRect = new Rectangle(offset, offsety, arrowLongEnd - offset, thickness);
				g.FillRectangle(brush, thickRect);
				
				Point[] p = new Point[3];
				// The head is a right triangle resting on the bar's lower edge, with its vertical
				// side at x 49 from y 11 to 20 and its tip at (58, 20) on a 72-wide tile.
				p[0] = new Point(gap, arrowX);
				p[1] = new Point(arrowLongEnd, arrowX);
				p[2] = new Point(arrowLongEnd, arrowY);
				g.FillPolygon(brush, p);
				
				// The same variables are reused for the mirrored arrow. Its bar starts 9 px
				// further right, sits 20 px above the bottom edge and keeps the top bar's width;
				// for 72x68 it spans x 23..58 at y 48..51.
				arrowLongEnd = offset;
				offset += cornerSize;
				offsety = this.Height - offsety - thickness;
				arrowY = offsety;
				gap = arrowLongEnd + cornerSize;
				arrowX = arrowY + cornerSize;
				
				// Unlicensed tiles keep the gray brush for both arrows.
				if (Licensed)
					brush.Color = Color.Red;
				
				thickRect = new Rectangle(offset, offsety, rectWidth, thickness);
				g.FillRectangle(brush, thickRect);
				
				// This head hangs below the bar with its tip to the left: (14, 48), (23, 48), (23,
				// 57) on a 72x68 tile.
				p[0] = new Point(arrowLongEnd, arrowY);
				p[1] = new Point(gap, arrowY);
				p[2] = new Point(gap, arrowX);
				g.FillPolygon(brush, p);
			}
			finally
			{
				brush.Dispose();
			}
			
		}
		
		/// <summary>
		/// Each explicit IBase and IControl member below forwards to the inherited Control member
		/// of the same name, so code holding only the interface drives this control.
		/// </summary>
		object IBase.Tag
		{
			get { return Tag; }
			set { Tag = value; }
		}
		
		bool IControl.Enabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}
		
		int IControl.Height
		{
			get { return Height; }
			set { Height = value; }
		}
		
		Point IControl.Location
		{
			get { return Location; }
			set { Location = value; }
		}
		
		Size IControl.Size
		{
			get { return Size; }
			set { Size = value; }
		}
		
		int IControl.TabIndex
		{
			get { return TabIndex; }
			set { TabIndex = value; }
		}
		
		bool IControl.TabStop
		{
			get { return TabStop; }
			set { TabStop = value; }
		}
		
		bool IControl.Visible
		{
			get { return Visible; }
			set { Visible = value; }
		}
		
		int IControl.Width
		{
			get { return Width; }
			set { Width = value; }
		}
		
		event EventHandler IControl.Click
		{
			add { Click += value; }
			remove { Click -= value; }
		}
		
		event EventHandler IControl.DoubleClick
		{
			add { DoubleClick += value; }
			remove { DoubleClick -= value; }
		}
		
		event EventHandler IControl.GotFocus
		{
			add { GotFocus += value; }
			remove { GotFocus -= value; }
		}
		
		event KeyPressEventHandler IControl.KeyPress
		{
			add { KeyPress += value; }
			remove { KeyPress -= value; }
		}
		
		event KeyEventHandler IControl.KeyUp
		{
			add { KeyUp += value; }
			remove { KeyUp -= value; }
		}
		
		event EventHandler IControl.LostFocus
		{
			add { LostFocus += value; }
			remove { LostFocus -= value; }
		}
		
		event MouseEventHandler IControl.MouseMove
		{
			add { MouseMove += value; }
			remove { MouseMove -= value; }
		}
		
		event MouseEventHandler IControl.MouseUp
		{
			add { MouseUp += value; }
			remove { MouseUp -= value; }
		}
		
		IAsyncResult IControl.BeginInvoke(Delegate e)
		{
			return BeginInvoke(e);
		}
		
		void IControl.BringToFront()
		{
			BringToFront();
		}
		
		bool IControl.Focus()
		{
			return Focus();
		}
		
		void IControl.Hide()
		{
			Hide();
		}
		
		void IControl.SendToBack()
		{
			SendToBack();
		}
		
		void IControl.Show()
		{
			Show();
		}
	}
}
