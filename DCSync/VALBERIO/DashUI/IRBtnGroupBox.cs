/*
 * Group box contract whose radio buttons are supplied through SetRadioButtons and read back as an
 * array through RBtns.
 */
namespace VALBERIO.DashUI
{
	using System.Collections.Generic;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
    using VALBERIO.Common;
    using VALBERIO.Dashboard;

    public interface IRBtnGroupBox : IBase, IControl, ICaptureField, IFocusField
    {
        bool NeedData();
        IRadioButtonPlus[] RBtns { get; }
        void SetRadioButtons(List<IRadioButtonPlus> rBtns);
    }
}
