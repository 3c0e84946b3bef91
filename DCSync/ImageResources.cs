using System.Drawing;

/// <summary>
/// Each image is loaded once, when this class is first used, and every caller shares that same
/// instance, so disposing one affects all users.
/// </summary>
internal static class ImageResources
{
    public static readonly Image Image01 = ImageLoader.LoadImage01();
    public static readonly Image Image02 = ImageLoader.LoadImage02();
    public static readonly Image Image03 = ImageLoader.LoadImage03();
    public static readonly Image Image04 = ImageLoader.LoadImage04();
    public static readonly Image Image05 = ImageLoader.LoadImage05();
    public static readonly Image Image06 = ImageLoader.LoadImage06();
    public static readonly Image Image07 = ImageLoader.LoadImage07();
    public static readonly Image Image08 = ImageLoader.LoadImage08();
    public static readonly Image Image09 = ImageLoader.LoadImage09();
    public static readonly Image Image10 = ImageLoader.LoadImage10();
    public static readonly Image Image11 = ImageLoader.LoadImage11();
    public static readonly Image Image12 = ImageLoader.LoadImage12();
    public static readonly Image Image13 = ImageLoader.LoadImage13();
    public static readonly Image Image14 = ImageLoader.LoadImage14();
}
