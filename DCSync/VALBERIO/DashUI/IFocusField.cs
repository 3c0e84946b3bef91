/*
 * Contract for a focusable input field that adds an Unlocked check and a stored FocusIndex.
 */
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface IFocusField : IControl, ICaptureField
    {
		bool Unlocked();
		int FocusIndex { get; set; }
    }
}
