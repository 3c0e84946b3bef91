/*
 * Hosts the dashboard: an optional logo near the top, one or more panels of app tiles in the upper
 * area, and a 240x68 strip along the bottom. SetupDashboardUI is the entry point. It applies the
 * background color, loads the logo, lays the tiles out into pages, and picks the strip's image by
 * whether more than one page was built. The strip acts as the settings button, and with several
 * pages its outer edges also turn pages. A page turn only changes the z-order of the panels, so
 * the current page is the one left in front.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.Sync.Properties;

namespace VALBERIO.DashUI
{
	public class CntrlDashboard2 : UserControl, IBase, IControl, IAppView, IDashView
	{
		/// <summary>
		/// Panels built by BuildPages, in page order; currentPage indexes into this array.
		/// </summary>
		Panel[] pages;
		int currentPage;
		
		Action settingsBtnPressed;
		string settingsName;
		
		IContainer components;
		PictureBox settingsBtn;
		
		public CntrlDashboard2()
		{
			InitializeComponent();
			TabStop = false;
			
			settingsBtn.Paint += settingsBtn_Paint;
		}
		
		public Action SettingsBtnPressed
		{
			get { return settingsBtnPressed; }
			set { settingsBtnPressed = value; }
		}
		
		public string SettingsName
		{
			get { return settingsName; }
			set { settingsName = value; }
		}
		
		/// <summary>
		/// Draws SettingsName over the strip's image on each paint. It passes the strip's centre x
		/// and a y 12 px above its bottom edge, which is 120 and 56 for the 240x68 strip.
		/// </summary>
		void settingsBtn_Paint(object sender, PaintEventArgs e)
		{
			GHelper.DrawStringCentered(SettingsName, e.Graphics, 10f, FontStyle.Bold, settingsBtn.Width / 2, settingsBtn.Height - 12);
		}
		
		void settingsBtn_MouseDown(object sender, MouseEventArgs e)
		{
			// Records 99 in Delay.Btn unless Delay.Yes is set; MouseUp then checks against the
			// same id.
			if (Delay.Yes)
				return;
			Delay.Btn = 99;
		}
		
		void settingsBtn_MouseUp(object sender, MouseEventArgs e)
		{
			// When Delay.Invalid(99) is true the method stops without acting and without calling
			// Delay.End.
			if (Delay.Invalid(99))
				return;
			// With several pages the outer 60 px of the button turn the pages (the paged image);
			// the rest of it is the settings button.
			if (pages != null && pages.Length > 1 && (e.X < 60 || e.X >= settingsBtn.Width - 60))
			{
				// Adding pages.Length - 1 steps back by one modulo the page count. With 3 pages,
				// the left edge goes from page 0 to 2 and the right edge from 2 to 0.
				currentPage = (currentPage + (e.X < 60 ? pages.Length - 1 : 1)) % pages.Length;
				ChangeView();
			}
			else if (settingsBtnPressed != null)
				settingsBtnPressed();
			Delay.End();
		}
		
		void ChangeView()
		{
			// Every page except the current one is sent to the back in index order, which leaves
			// the current page above the others.
			for (int i = 0; i < pages.Length; i++)
			{
                if (currentPage != i)
                    pages[i].SendToBack();
			}
		}

        void LoadLogo(string path)
        {
            // A missing file leaves any existing logo as it is.
            if (!File.Exists(path))
                return;
            Bitmap bm = null;
            try
            {
                bm = new Bitmap(path);
            	PictureBox logo = null;
                // settingsBtn is also a PictureBox. Only the one named "zenmefenLogo" is reused,
                // and any other match is reset to null.
                foreach (Control ctrl in Controls)
                {
                    logo = ctrl as PictureBox;
                    if (logo != null)
                    {
                        if (logo.Name == "zenmefenLogo")
                            break;
                        else
                            logo = null;
                    }
                }
                // The first time, the logo is created at 136x59 at (51, 8), covering y 8..67 above
                // the four-per-page grid.
                if (logo == null)
                {
                	logo = new PictureBox();
                    logo.Size = new Size(136, 59);
                    logo.Location = new Point(51, 8);
                    Controls.Add(logo);
                }
                else if (logo.Image != null)
                    logo.Image.Dispose();
                
                logo.BackColor = BackColor;
                logo.Image = bm;
                logo.Name = "zenmefenLogo";
            }
            catch
            {
                // Any failure, such as a file that is not a readable image, is swallowed, and the
                // new bitmap is disposed if it was created.
                if (bm != null)
                    bm.Dispose();
            }
        }
		
		void LoadSettingsImage(string path, bool hasPages)
		{
			// A file at path takes priority; otherwise the built-in paged image is used when
			// hasPages is true, and the single one when it is not.
			if (File.Exists(path))
				SetSettingsImage(new Bitmap(path));
			else if (hasPages)
				SetSettingsImage(Resources.SettingsPaged);
			else
				SetSettingsImage(Resources.SettingsSingle);
		}
		
		public void SetSettingsImage(object img)
		{
			// The previous image is disposed before the swap. An argument that is not an Image
			// leaves the button with no image.
			Image image = img as Image;
			if (settingsBtn.Image != null)
				settingsBtn.Image.Dispose();
			settingsBtn.Image = image;
		}
		
		void BuildPages(List<IAppTile> tiles, int maxPerPage)
		{
			int[] xs, ys;
			Size tileSize;
			int tileFontSize;
			
			// Disposes the panels of any earlier build. Going from the end keeps the indexes valid
			// as disposed controls leave Controls.
			for (int i = Controls.Count - 1; i >= 0; i--)
			{
				Panel oldPage = Controls[i] as Panel;
				if (oldPage != null)
					oldPage.Dispose();
			}
			
			// With no tiles, no page is built.
			if (tiles.Count == 0)
				return;
			
			// A value of 4 gives a 2x2 grid of 102x70 tiles starting at y 80, below the logo at y
			// 8..67. Any other value gives 9 a page, a 3x3 grid of 72x68 tiles with 5 px gaps.
			if (maxPerPage == 4)
			{
				xs = new int[] { 15, 122 };
				ys = new int[] { 80, 155 };
				tileSize = new Size(102, 70);
				tileFontSize = 12;
			}
			else
			{
				xs = new int[] { 7, 84, 161 };
				ys = new int[] { 3, 76, 149 };
				tileSize = new Size(72, 68);
				tileFontSize = 8;
				maxPerPage = 9;
			}
			
			List<Panel> pageList = new List<Panel>();
			Panel page = null;
			int index = 0;
			int last = tiles.Count - 1;
			
			for (int i = 0; i < tiles.Count; i++)
			{
				// Each tile must be a CntrlAppButton, since its size, font and rendering are set
				// through that class.
				CntrlAppButton tile = tiles[i] as CntrlAppButton;
				
				if (index == 0)
				{
					// A new page starts at slot 0. It fills the control above the settings strip,
					// 238x235 for the default 240x305 size, and its Tag holds its page number.
					page = new Panel();
					page.Location = new Point(1, 1);
					page.Size = new Size(Width - 2, Height - settingsBtn.Size.Height - 2);
					page.BackColor = BackColor;
					page.Tag = pageList.Count;
				}
				
				Point location;
				// Slots run row by row. In the 2x2 grid, slots 0..3 land at (15, 80), (122, 80),
				// (15, 155) and (122, 155). Slots 4 to 8 are reached only in the 3x3 grid, which
				// resets after 9.
				switch (index)
				{
					case 1:
						location = new Point(xs[1], ys[0]);
						break;
					case 2:
						location = xs.Length == 3 ? new Point(xs[2], ys[0]) : new Point(xs[0], ys[1]);
						break;
					case 3:
						location = xs.Length == 3 ? new Point(xs[0], ys[1]) : new Point(xs[1], ys[1]);
						break;
					case 4:
						location = new Point(xs[1], ys[1]);
						break;
					case 5:
						location = new Point(xs[2], ys[1]);
						break;
					case 6:
						location = new Point(xs[0], ys[2]);
						break;
					case 7:
						location = new Point(xs[1], ys[2]);
						break;
					case 8:
						location = new Point(xs[2], ys[2]);
						break;
					default:
						location = new Point(xs[0], ys[0]);
						break;
				}
				
				// Font size and size are set before ReInit, because ReInit renders the cached
				// image at the tile's current size.
				tile.FontSize = tileFontSize;
				tile.Size = tileSize;
				tile.ReInit();
				tile.Location = location;
				page.Controls.Add(tile);
				
				index++;
				// A page is added once it is full or at the last tile. For 11 tiles, this gives
				// pages of 9 and 2, or pages of 4, 4 and 3 in the four-per-page layout.
				if (index == maxPerPage || last == i)
				{
					pageList.Add(page);
					Controls.Add(page);
					index = 0;
				}
			}
			
			currentPage = 0;
			pages = pageList.ToArray();
		}
		
		public void SetupDashboardUI(List<IAppTile> btns, int maxAppsPerPage, string settingsImagePath, string logoImagePath, Color backColor)
		{
			// Set first, because LoadLogo and BuildPages copy BackColor into the logo and pages.
			BackColor = backColor;
			settingsBtn.BackColor = backColor;
			LoadLogo(logoImagePath);
			BuildPages(btns, maxAppsPerPage);
			
			// The paged settings image is chosen only when BuildPages produced more than one page.
			if (btns.Count > 0)
				LoadSettingsImage(settingsImagePath, pages != null && pages.Length > 1);
			else
				LoadSettingsImage(settingsImagePath, false);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The 240x68 strip at y 237 ends exactly at the bottom edge of the 240x305 control.
		/// </summary>
		void InitializeComponent()
		{
			settingsBtn = new PictureBox();
			SuspendLayout();
			settingsBtn.BackColor = Color.Black;
			settingsBtn.Location = new Point(0, 237);
			settingsBtn.Name = "settingsBtn";
			settingsBtn.Size = new Size(240, 68);
			settingsBtn.SizeMode = PictureBoxSizeMode.CenterImage;
			settingsBtn.MouseDown += settingsBtn_MouseDown;
			settingsBtn.MouseUp += settingsBtn_MouseUp;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.Black;
			Controls.Add(settingsBtn);
			Name = "CntrlDashboard2";
			Size = new Size(240, 305);
			ResumeLayout(false);
		}
		
		/// <summary>
		/// Each explicit IBase and IControl member forwards to the inherited Control member of the
		/// same name, so interface callers act on this control.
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
