using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// A caption: the app's title (Tag "title") or a field's name.
    /// </summary>
    public interface ILabelEx : IBase, IControl
    {
    }
}
