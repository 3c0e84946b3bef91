/*
 * A dashboard tile that renders its look once into a cached bitmap and copies that bitmap to the
 * screen on each paint. Callers pass a caption, two colors and an index through Init, set Size and
 * FontSize, then call ReInit. ReInit fills the main color, lets PaintDesign add the design and
 * centres up to four caption words. ReInit must have run before the tile first paints, since
 * OnPaint draws the cached image directly. A click raises AppClicked with the index given to Init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;

namespace VALBERIO.DashUI
{
	public class CntrlAppButton : UserControl, IBase, IControl, IAppTile
	{
		string friendlyName;
		Color rgbSecondary, rgbMain;
		string appName;
		int appIndex;
		/// <summary>
		/// Cached rendering of the tile at the size it had when ReInit last ran; ReInit replaces it
		/// and Dispose releases it.
		/// </summary>
		Image actual;
		float fontSize;
		AppClickedEventHandler appClicked;
		AppInfo appInfo;
		IContainer components;
		
		public CntrlAppButton()
		{
			InitializeComponent();
			TabStop = false;
		}
		
		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}
		
		public event AppClickedEventHandler AppClicked
		{
			add { appClicked += value; }
			remove { appClicked -= value; }
		}
		
		public AppInfo AppInfo
		{
			get { return appInfo; }
			set { appInfo = value; }
		}
		
		/// <summary>
		/// The catch also swallows the NullReferenceException raised when ReInit never created
		/// actual.
		/// </summary>
		~CntrlAppButton()
		{
			try
			{
				actual.Dispose();
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Only stores values; nothing is drawn until ReInit.
		/// </summary>
		public void Init(string friendlyName, Color rgbSecond, Color rgbMain, string appName, int appIndex)
		{
			this.friendlyName = friendlyName;
			this.rgbSecondary = rgbSecond;
			this.rgbMain = rgbMain;
			this.appName = appName;
			this.appIndex = appIndex;
		}

        public void ReInit()
        {
			if (actual != null)
				actual.Dispose();
			
            // The bitmap takes the current Width and Height, so Size must be set before this call;
            // a later resize does not re-render.
            actual = new Bitmap(Width, Height);
            using (Graphics gfx = Graphics.FromImage(actual))
            {
            	Color fontColor = GetFontColor();
				
                gfx.Clear(rgbMain);
                // The design is drawn before the caption so that the text sits on top of it.
                PaintDesign(gfx);
                
                using (Font font = CEDraw.GetFontNoRef(FontSize, FontStyle.Bold))
                {
                	PaintName(gfx, WordList(font), font, fontColor);
                }
            }
        }
		
		protected virtual Color GetFontColor()
		{
			return CEDraw.GetFontColor(rgbMain);
		}
		
		protected virtual void PaintDesign(Graphics g)
		{
			// Stripes in rgbSecondary would not show on an rgbMain background of the same color,
			// so none are drawn.
			if (rgbMain != rgbSecondary)
				PaintLines(g, 2, Size);
		}
		
		void PaintLines(Graphics g, int phase, Size s)
		{
			int gap = 2, lineLength = 6, lineWidth = 6;
			int numColumns = (s.Width - gap) / (gap + lineWidth);
			
			// Widens the stripes until the columns and 2 px gaps, with a gap at each end, fill the
			// width exactly. For width 72: stripe width 6 gives 8 columns and 66 px, width 7 gives
			// 7 columns and 65 px, and width 8 gives 7 columns plus 8 gaps, exactly 72.
			while ((numColumns + 1) * gap + numColumns * lineWidth != s.Width)
			{
				lineWidth++;
				// If no exact fit is found before the stripe width reaches the tile width, nothing
				// is drawn.
				if (lineWidth >= s.Width)
					return;
				numColumns = (s.Width - gap) / (gap + lineWidth);
			}
			
			SolidBrush brush = new SolidBrush(rgbSecondary);
			
			try
			{
				// Rows grow upward from the bottom, one per phase. With phase 2 on a 68-high tile
				// they start at y 60 and 52.
				int y = s.Height - lineLength - gap;
				int x = gap;

				for (int i = 0; i < phase; i++)
				{
					x = gap;
					for (int j = 0; j < numColumns; j++)
					{
						g.FillRectangle(brush, x, y, lineWidth, lineLength);
						x += gap + lineWidth;
					}
					y -= gap + lineLength;
				}
			}
			finally
			{
				brush.Dispose();
			}
		}
		
		List<string> WordList(Font font)
		{
			List<string> list = new List<string>();
			// Empty entries from repeated spaces are skipped below, so they are neither counted
			// nor drawn.
			string[] words = friendlyName.Split(' ');
			SizeF size;
			
			using (Graphics gfx = CreateGraphics())
			{
				for (short i = 0; i < words.Length; i++)
				{
					if (words[i].Length > 0)
					{
						// Shortens the word until it is narrower than Width - 4. A word over 20
						// characters becomes its first 17 plus "..." (20 in all). After that each
						// pass loses one character net, since 4 go and 3 dots come back. A word of
						// 4 characters or fewer becomes just "..." and the loop stops without
						// measuring again.
						for (size = gfx.MeasureString(words[i], font); size.Width > Width - 4; size = gfx.MeasureString(words[i], font))
						{
							if (words[i].Length > 20)
								words[i] = words[i].Substring(0, 17) + "...";
							else if (words[i].Length > 4)
								words[i] = words[i].Substring(0, words[i].Length - 4) + "...";
							else
							{
								words[i] = "...";
								break;
							}
						}
						
						list.Add(words[i]);
						// At most four lines are kept, matching the cases PaintName draws.
						if (list.Count == 4)
							break;
					}
				}
			}
			
			return list;
		}
		
		void PaintName(Graphics g, List<string> words, Font font, Color fontColor)
		{
			float x = Width / 2;
			float y = Height / 2;
			// Lines are spaced 2z apart, where z is three quarters of the font size, and centred
			// on the middle. FontSize 8 on a 68-high tile gives z = 6: two lines sit at y 28 and
			// 40, and four at 16, 28, 40 and 52.
			float z = font.Size - font.Size / 4f;
			
			StringFormat format = new StringFormat();
			try
			{
				SolidBrush brush = new SolidBrush(fontColor);
				
				try
				{
					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;
					
					// An empty list, from a name of only spaces, draws no caption.
					switch (words.Count)
					{
						case 1:
							g.DrawString(words[0], font, brush, x, y, format);
							break;
						case 2:
							g.DrawString(words[0], font, brush, x, y - z, format);
							g.DrawString(words[1], font, brush, x, y + z, format);
							break;
						case 3:
							g.DrawString(words[0], font, brush, x, y - z * 2f, format);
							g.DrawString(words[1], font, brush, x, y, format);
							g.DrawString(words[2], font, brush, x, y + z * 2f, format);
							break;
						case 4:
							g.DrawString(words[0], font, brush, x, y - z * 3f, format);
							g.DrawString(words[1], font, brush, x, y - z, format);
							g.DrawString(words[2], font, brush, x, y + z, format);
							g.DrawString(words[3], font, brush, x, y + z * 3f, format);
							break;
					}
				}
				finally
				{
					brush.Dispose();
				}
			}
			finally
			{
				format.Dispose();
			}
        }
		
		/// <summary>
		/// Left empty so the background is not erased before OnPaint covers the whole area with the
		/// cached image.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
            // The cached image is first copied into a bitmap of ClientSize, and that bitmap is
            // drawn, so the output is clipped to the client area.
            Bitmap bmp = new Bitmap(ClientSize.Width, ClientSize.Height);
            try
            {
            	using (Graphics gfx = Graphics.FromImage(bmp))
            		gfx.DrawImage(actual, 0, 0);
            	e.Graphics.DrawImage(bmp, 0, 0);
            }
            finally
            {
            	bmp.Dispose();
            }
			
			base.OnPaint(e);
        }
		
		protected override void OnClick(EventArgs e)
		{
			// Base runs first so Click subscribers fire before AppClicked, which receives the
			// index given to Init.
			base.OnClick(e);
			if (appClicked != null)
				appClicked(appIndex);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			if (disposing && (actual != null))
				actual.Dispose();
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Sets the default size to 72x68, the same tile size the dashboard's nine-per-page grid
		/// uses.
		/// </summary>
		void InitializeComponent()
		{
			SuspendLayout();
            AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.DarkRed;
			Name = "ZENMEFENDashboardButton";
			Size = new Size(72, 68);
			ResumeLayout(false);
        }
		
		/// <summary>
		/// Each explicit interface member here forwards to the inherited Control member of the same
		/// name.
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
