/*
 * Defines a palette control whose only state is a disposable component container, and a tab
 * handler view that wraps one such palette in a sub-tab view. The handler passes its base a text
 * looked up by key and a fixed number.
 */
using System.Windows;
using System.Windows.Forms;
using VALBERIO.Dashboard;
using VALBERIO.Xml;
using h = RENNOREL.Help.Help;

namespace VALBERIO.Sync.QuickBooks
{
    public class CntrlFilesPalette : CntrlPaletteBase
    {
        private System.ComponentModel.IContainer components;

        public CntrlFilesPalette()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }

    public class MainQuickbooksView : CntrlTabHandler
    {
        public MainQuickbooksView()
            : base(h.k(518), 6)
        {
            Add(new CntrlPaletteSubTabView(new CntrlFilesPalette()));
        }
    }
}
