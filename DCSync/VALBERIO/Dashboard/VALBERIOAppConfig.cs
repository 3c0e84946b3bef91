using System.Drawing;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Per-app configuration; the base tile background painting does nothing and is meant to be
    /// overridden.
    /// </summary>
    public class VALBERIOAppConfig
    {
        public VALBERIOAppConfig()
        {
        }

        //绘制磁贴底部Logo
        public virtual void PaintAppTileBackground(Graphics g, Size tileSize, Button.AppButtonInfo btnInfo)
        {
        }

    }
}
