/*
 * Label contract combining the base, control, capture-field and focus-field interfaces, plus a
 * settable default value.
 */
namespace VALBERIO.DashUI
{
	using System.ComponentModel;
    using System.Windows.Forms;
    using VALBERIO.Common;
    using VALBERIO.Dashboard;

    public interface ILabelPlus : IBase, IControl, ICaptureField, IFocusField
	{
        string DefaultValue { get; set; }
    }
}
