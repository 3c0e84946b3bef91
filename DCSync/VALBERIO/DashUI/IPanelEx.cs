using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// A field page of an app view; its Tag holds the page index.
    /// </summary>
    public interface IPanelEx : IBase, IControl
    {
    }
}
