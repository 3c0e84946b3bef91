/*
 * Hosts a QuickBooks app view on the dashboard. The form sets up an empty component container with
 * DPI scaling. Starting and scanned values are forwarded to the ControlLogic object in Logic,
 * which must be assigned before Start or a scan, or the call throws.
 */
using System.Windows;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using VALBERIO.Dashboard.Network;
using VALBERIO.Sync.QuickBooks;
using h = RENNOREL.Help.Help;
using A = RENNOREL.Help.Const;

namespace VALBERIO.QuickBooks
{
	public class QuickBooks : VALBERIOApp
	{
		private System.ComponentModel.IContainer components;

		public QuickBooks()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The logic of the app this view shows (QBControl sets it).
		/// </summary>
		public ControlLogic Logic { get; set; }

		public bool Start()
		{
			return Logic.Start(this, true, true);
		}

		private void Logic_Scanned(string value)
		{
			Logic.Scanned(value);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		}
	}
}
