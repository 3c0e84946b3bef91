global using IApp = VALBERIO.DashUI.IAppView;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The view of a running app (title, field pages, soft buttons); IApp is its older name.
    /// </summary>
    public interface IAppView : IBase, IControl
    {
    }
}
