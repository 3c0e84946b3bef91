using System.Drawing;

namespace VALBERIO.Sync.Properties
{
    /// <summary>
    /// Pictures of the dashboard's settings button (with and without page turning). No art
    /// exists: blank placeholders of the button's size, a new one on each read as the button
    /// disposes the one it had.
    /// </summary>
    internal static partial class Resources
    {
        internal static Bitmap SettingsPaged
        {
            get { return new Bitmap(240, 68); }
        }

        internal static Bitmap SettingsSingle
        {
            get { return new Bitmap(240, 68); }
        }
    }
}
