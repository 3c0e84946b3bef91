using System.Drawing;

namespace VALBERIO.DashUI
{
    /// <summary>
    /// The padlock images of PictureBoxPlus. No art for them exists here: both are blank
    /// placeholders of the padlock's size.
    /// </summary>
    public static class DashImages
    {
        /// <summary>Padlock unlocked.</summary>
        public static Image BkU0()
        {
            return new Bitmap(42, 30);
        }

        /// <summary>Padlock locked.</summary>
        public static Image BkL0()
        {
            return new Bitmap(42, 30);
        }
    }
}
