/*
 * Radio button contract pairing a checked state with a CaptureValue string; IRBtnGroupBox holds
 * these.
 */
namespace VALBERIO.DashUI
{
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

    using VALBERIO.Common;
    using VALBERIO.Dashboard;

    public interface IRadioButtonPlus : IBase, IControl
    {
        string CaptureValue { get; set; }
        bool Checked { get; set; }
	}
}
