using System.Drawing;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The up and the pressed image of one toolbar button.
    /// </summary>
    public class ButtonTwoState
    {
        public Image Up;
        public Image Down;

        public ButtonTwoState(Image up, Image down)
        {
            Up = up;
            Down = down;
        }
    }
}
