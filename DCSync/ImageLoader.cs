using System.Drawing;

/// <summary>
/// Loads ImageResources' images. No art exists for them: each is a blank placeholder of the
/// toolbar buttons' size.
/// </summary>
internal static class ImageLoader
{
    /// <summary>
    /// 48 by 48 pixels; changing these resizes every placeholder at once.
    /// </summary>
    const int WIDTH = 48;
    const int HEIGHT = 48;

    static Image Blank()
    {
        // A new Bitmap on each call, so each caller owns and disposes its own image; a fresh
        // Bitmap is fully transparent.
        return new Bitmap(WIDTH, HEIGHT);
    }

    public static Image LoadImage01() { return Blank(); }
    public static Image LoadImage02() { return Blank(); }
    public static Image LoadImage03() { return Blank(); }
    public static Image LoadImage04() { return Blank(); }
    public static Image LoadImage05() { return Blank(); }
    public static Image LoadImage06() { return Blank(); }
    public static Image LoadImage07() { return Blank(); }
    public static Image LoadImage08() { return Blank(); }
    public static Image LoadImage09() { return Blank(); }
    public static Image LoadImage10() { return Blank(); }
    public static Image LoadImage11() { return Blank(); }
    public static Image LoadImage12() { return Blank(); }
    public static Image LoadImage13() { return Blank(); }
    public static Image LoadImage14() { return Blank(); }
}
