/*
 * Contract for an input field that Reset restores, with a bool reporting the outcome.
 */
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface ICaptureField : IBase
	{
		bool Reset();
    }
}
