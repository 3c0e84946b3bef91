using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// A read-only text field that also takes part in field capture and focus.
    /// </summary>
    public interface ITextOnlyPlus : IBase, IControl, ICaptureField, IFocusField
    {
    }
}
