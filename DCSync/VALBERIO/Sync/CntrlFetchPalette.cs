using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Sync.Properties;

namespace VALBERIO.Sync
{
	internal sealed class CntrlFetchPalette : CntrlPaletteBase
	{
		#region Private Fields

		private ContainerData cntr;
		/// <summary>
		/// True until the constructor has read the saved settings, so ticking chkBackup there
		/// neither asks the backup question nor saves.
		/// </summary>
		private bool init = true;
		private IContainer components;
		private Button btnBrowse;
		private Button btnTemplate;
		private TextBox txtLocation;
		private Button btnFetch;
		private Button btnFetchEx;
		private CheckBox chkBackup;
		private CheckBox chkFetch;
		private Label lblFetchFolder;
		private CheckBox chkZip;

		#endregion Private Fields

		#region Public Constructors

		public CntrlFetchPalette()
		{
			InitializeComponent();
			// The Fetch button is the text box height plus 2 pixels; a 20-pixel box gives 22.
			btnFetch.Height = txtLocation.Height + 2;
			btnBrowse.BackgroundImage = Resources.btnBrowseOn;
			btnTemplate.BackgroundImage = Resources.btnTemplateOn;
			btnFetchEx.BackgroundImage = Resources.btnFetchOn;
			txtLocation.Text = DC.Settings.GetText(XmlNames.xnFetchLocation);
			chkBackup.Checked = DC.Settings.Option(XmlNames.xnFetchBackup);
			chkFetch.Checked = DC.Settings.Option(XmlNames.xnFetchResult);
			cntr = ContainerData.GetInstance();
			cntr.Attach(chkZip);
			init = false;
			// Init(false) attaches the location box without loading layouts or starting a fetch.
			Init(false);
		}

		#endregion Public Constructors

		#region Public Methods

		public override void Init(bool loadLayouts)
		{
			cntr.Attach(loadLayouts, txtLocation);
			if (loadLayouts && Workspace.HasFolder())
			{
				// Reading Handle creates the window handle, which BeginInvoke needs; the worker
				// then runs after the current message, not inside Init.
				IntPtr handle = Handle;
				BeginInvoke(new Action(delegate
				{
					DataHelper.FetchWorker(true);
				}));
			}
		}

		#endregion Public Methods

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion Protected Methods

		#region Private Methods

		private void BrowseLocationClick(object sender, EventArgs e)
		{
			// The browse dialog opens only when SetLocation returns false.
			if(!DataHelper.SetLocation())
				CntrlFetchView.Browse();
		}

		private void BrowseTemplateClick(object sender, EventArgs e)
		{
			CntrlFetchView.ShowTemplate();
		}

		private void FetchClick(object sender, EventArgs e)
		{
			bool selectFile = true;
			string loc = txtLocation.Text.Trim();
			// With no location typed, a folder is asked for only when the active app has an item
			// whose file type is not PDF; PDF-only items, or no active app, fetch with an empty
			// location.
			if (string.IsNullOrEmpty(loc))
			{
				selectFile = false;
				IContainerData c = DataHelper.GetActiveApp();
				{
					if (c != null)
					{
						for (int i = 0; i < c.ItemCount(); i++)
						{
							if (c.GetItem(i).App.FileType != DataFileType.PDF)
							{
								selectFile = true;
								break;
							}
						}
					}
					if (selectFile)
						loc = BrowseLocation();
				}
			}
			// The fetch goes on when no folder was needed, or one was typed or chosen; a cancelled
			// dialog stops it.
			if (!selectFile || !string.IsNullOrEmpty(loc))
				CntrlFetchView.Fetch(loc, chkZip.Checked, chkBackup.Checked, chkFetch.Checked);
		}

		private void ClickBrowseLocation(object sender, EventArgs e)
		{
			BrowseLocation();
		}

		private string BrowseLocation()
		{
			string filePath = Win.BrowseDialog(this, Msg.Location);
			// A cancelled dialog leaves the text and the saved setting unchanged.
			if (filePath != null)
			{
				DC.Settings.Option(XmlNames.xnFetchLocation, filePath);
				txtLocation.Text = filePath;
			}
			return filePath;
		}

		private void chkBackup_CheckedChanged(object sender, EventArgs e)
		{
			if (init)
				return;
			if (chkBackup.Checked)
			{
				// Only Yes keeps the box ticked; No, Cancel (the default) and closing untick it,
				// and that is saved too.
				if (VALBERIOMsgBox.Show(Msg.BackupWarning, Msg.BackupCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3) !=
					DialogResult.Yes)
					chkBackup.Checked = false;
			}
			DC.Settings.Option(XmlNames.xnFetchBackup,chkBackup.Checked);
		}

		/// <summary>
		/// Only the three image buttons; the Fetch text button and the check boxes are left as they
		/// are.
		/// </summary>
		public override void EnableButtons(bool enabled)
		{
			btnBrowse.Enabled = enabled;
			btnTemplate.Enabled = enabled;
			btnFetchEx.Enabled = enabled;
		}


		private void chkFetch_CheckedChanged(object sender, EventArgs e)
		{
			// With no init guard, ticking this box in the constructor saves back the value just
			// read.
			DC.Settings.Option(XmlNames.xnFetchResult,chkFetch.Checked);
		}

		private void btnBrowse_MouseDown(object sender, MouseEventArgs e)
		{
			// The pressed image shows only while the mouse button is held.
			btnBrowse.BackgroundImage = Resources.btnBrowseDn;
		}

		private void btnBrowse_MouseUp(object sender, MouseEventArgs e)
		{
			btnBrowse.BackgroundImage = Resources.btnBrowseOn;
		}

		private void btnTemplate_MouseDown(object sender, MouseEventArgs e)
		{
			btnTemplate.BackgroundImage = Resources.btnTemplateDn;
		}

		private void btnTemplate_MouseUp(object sender, MouseEventArgs e)
		{
			btnTemplate.BackgroundImage = Resources.btnTemplateOn;
		}

		private void btnFetchEx_MouseDown(object sender, MouseEventArgs e)
		{
			btnFetchEx.BackgroundImage = Resources.btnFetchDn;
		}

		private void btnFetchEx_MouseUp(object sender, MouseEventArgs e)
		{
			btnFetchEx.BackgroundImage = Resources.btnFetchOn;
		}
		#endregion Private Methods

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnTemplate = new System.Windows.Forms.Button();
			this.txtLocation = new System.Windows.Forms.TextBox();
			this.btnFetch = new System.Windows.Forms.Button();
			this.btnFetchEx = new System.Windows.Forms.Button();
			this.chkBackup = new System.Windows.Forms.CheckBox();
			this.chkFetch = new System.Windows.Forms.CheckBox();
			this.lblFetchFolder = new System.Windows.Forms.Label();
			this.chkZip = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnBrowse
			// 
			this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
			this.btnBrowse.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnBrowse.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.btnBrowse.FlatAppearance.BorderSize = 0;
			this.btnBrowse.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Gray;
			this.btnBrowse.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gray;
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnBrowse.ForeColor = System.Drawing.Color.White;
			this.btnBrowse.Location = new System.Drawing.Point(12, 13);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(119, 107);
			this.btnBrowse.TabIndex = 0;
			this.btnBrowse.Text = "Browse";
			this.btnBrowse.UseVisualStyleBackColor = false;
			this.btnBrowse.Click += new System.EventHandler(this.BrowseLocationClick);
			this.btnBrowse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBrowse_MouseDown);
			this.btnBrowse.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnBrowse_MouseUp);
			// 
			// btnTemplate
			// 
			this.btnTemplate.BackColor = System.Drawing.Color.Transparent;
			this.btnTemplate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnTemplate.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.btnTemplate.FlatAppearance.BorderSize = 0;
			this.btnTemplate.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Gray;
			this.btnTemplate.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gray;
			this.btnTemplate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnTemplate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnTemplate.ForeColor = System.Drawing.Color.White;
			this.btnTemplate.Location = new System.Drawing.Point(157, 13);
			this.btnTemplate.Name = "btnTemplate";
			this.btnTemplate.Size = new System.Drawing.Size(119, 107);
			this.btnTemplate.TabIndex = 1;
			this.btnTemplate.Text = "Template";
			this.btnTemplate.UseVisualStyleBackColor = false;
			this.btnTemplate.Click += new System.EventHandler(this.BrowseTemplateClick);
			this.btnTemplate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnTemplate_MouseDown);
			this.btnTemplate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnTemplate_MouseUp);
			// 
			// txtLocation
			// 
			this.txtLocation.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.txtLocation.BackColor = System.Drawing.Color.White;
			this.txtLocation.ForeColor = System.Drawing.Color.Black;
			this.txtLocation.Location = new System.Drawing.Point(358, 32);
			this.txtLocation.Name = "txtLocation";
			this.txtLocation.Size = new System.Drawing.Size(359, 20);
			this.txtLocation.TabIndex = 2;
			// 
			// btnFetch
			// 
			this.btnFetch.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnFetch.Location = new System.Drawing.Point(723, 31);
			this.btnFetch.Name = "btnFetch";
			this.btnFetch.Size = new System.Drawing.Size(75, 23);
			this.btnFetch.TabIndex = 4;
			this.btnFetch.Text = "Fetch";
			this.btnFetch.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnFetch.UseVisualStyleBackColor = true;
			this.btnFetch.Click += new System.EventHandler(this.ClickBrowseLocation);
			// 
			// btnFetchEx
			// 
			this.btnFetchEx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFetchEx.BackColor = System.Drawing.Color.Transparent;
			this.btnFetchEx.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnFetchEx.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
			this.btnFetchEx.FlatAppearance.BorderSize = 0;
			this.btnFetchEx.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Gray;
			this.btnFetchEx.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Gray;
			this.btnFetchEx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFetchEx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnFetchEx.ForeColor = System.Drawing.Color.White;
			this.btnFetchEx.Location = new System.Drawing.Point(891, 13);
			this.btnFetchEx.Name = "btnFetchEx";
			this.btnFetchEx.Size = new System.Drawing.Size(119, 107);
			this.btnFetchEx.TabIndex = 5;
			this.btnFetchEx.Text = "Fetch";
			this.btnFetchEx.UseVisualStyleBackColor = false;
			this.btnFetchEx.Click += new System.EventHandler(this.FetchClick);
			this.btnFetchEx.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnFetchEx_MouseDown);
			this.btnFetchEx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnFetchEx_MouseUp);
			// 
			// chkBackup
			// 
			this.chkBackup.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.chkBackup.AutoSize = true;
			this.chkBackup.BackColor = System.Drawing.Color.Transparent;
			this.chkBackup.ForeColor = System.Drawing.Color.White;
			this.chkBackup.Location = new System.Drawing.Point(358, 61);
			this.chkBackup.Name = "chkBackup";
			this.chkBackup.Size = new System.Drawing.Size(171, 17);
			this.chkBackup.TabIndex = 7;
			this.chkBackup.Text = "Create backup of my files";
			this.chkBackup.UseVisualStyleBackColor = false;
			this.chkBackup.CheckedChanged += new System.EventHandler(this.chkBackup_CheckedChanged);
			// 
			// chkFetch
			// 
			this.chkFetch.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.chkFetch.AutoSize = true;
			this.chkFetch.BackColor = System.Drawing.Color.Transparent;
			this.chkFetch.ForeColor = System.Drawing.Color.White;
			this.chkFetch.Location = new System.Drawing.Point(358, 84);
			this.chkFetch.Name = "chkFetch";
			this.chkFetch.Size = new System.Drawing.Size(181, 17);
			this.chkFetch.TabIndex = 8;
			this.chkFetch.Text = "Show download result after fetch";
			this.chkFetch.UseVisualStyleBackColor = false;
			this.chkFetch.CheckedChanged += new System.EventHandler(this.chkFetch_CheckedChanged);
			// 
			// lblFetchFolder
			// 
			this.lblFetchFolder.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblFetchFolder.AutoSize = true;
			this.lblFetchFolder.BackColor = System.Drawing.Color.Transparent;
			this.lblFetchFolder.ForeColor = System.Drawing.Color.White;
			this.lblFetchFolder.Location = new System.Drawing.Point(355, 15);
			this.lblFetchFolder.Name = "lblFetchFolder";
			this.lblFetchFolder.Size = new System.Drawing.Size(97, 13);
			this.lblFetchFolder.TabIndex = 9;
			this.lblFetchFolder.Text = "To fetch PDFs into";
			// 
			// chkZip
			// 
			this.chkZip.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.chkZip.AutoSize = true;
			this.chkZip.BackColor = System.Drawing.Color.Transparent;
			this.chkZip.ForeColor = System.Drawing.Color.White;
			this.chkZip.Location = new System.Drawing.Point(358, 107);
			this.chkZip.Name = "chkZip";
			this.chkZip.Size = new System.Drawing.Size(250, 17);
			this.chkZip.TabIndex = 10;
			this.chkZip.Text = "Convert PDFs into compressed (.zip) files after fetch";
			this.chkZip.UseVisualStyleBackColor = false;
			// 
			// CntrlFetchPalette
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.chkZip);
			this.Controls.Add(this.lblFetchFolder);
			this.Controls.Add(this.chkFetch);
			this.Controls.Add(this.chkBackup);
			this.Controls.Add(this.btnFetchEx);
			this.Controls.Add(this.btnFetch);
			this.Controls.Add(this.txtLocation);
			this.Controls.Add(this.btnTemplate);
			this.Controls.Add(this.btnBrowse);
			this.DoubleBuffered = true;
			this.Name = "CntrlFetchPalette";
			this.Size = new System.Drawing.Size(1024, 138);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion Component Designer generated code
	}

	/// <summary>
	/// The Fetch tab of the main window: the fetch palette above the fetch view.
	/// </summary>
	internal sealed class MainFetchView : CntrlTabHandler
	{
		/// <summary>
		/// The tab's title, also its Name and the key ShowTab uses.
		/// </summary>
		public const string Title = "Fetch";

		/// <summary>The tab's palette.</summary>
		public readonly CntrlFetchPalette Palette;

		public MainFetchView()
			: base(Title, -1)
		{
			Name = Title;
			Controls.Add(new CntrlFetchView(Program.RapiManager.GetSyncInfo()) { Dock = DockStyle.Fill });
			// The palette is kept in the field as it is wrapped.
			CntrlPaletteSubTabView palette = new CntrlPaletteSubTabView(Palette = new CntrlFetchPalette());
			Add(palette);
			palette.Dock = DockStyle.Top;
			// 138 matches the palette's designed height.
			palette.Height = 138;
		}
	}
}
