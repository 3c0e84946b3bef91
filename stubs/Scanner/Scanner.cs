// Stand-in for the handheld's barcode scanner (a device of the Windows CE handheld, which is not
// on this machine). Scan(text) plays a barcode read: the text goes into the focused text field of
// the view handed to Start; the good/bad feedback (the device's beep) is a system sound.
using System;
using System.Media;
using System.Windows.Forms;

public static class Scanner
{
    static Func<object> view;

    public static void Start<T>(Func<T> getView) where T : class
    {
        view = () => getView();
    }

    public static void GoodScanAction()
    {
        SystemSounds.Asterisk.Play();
    }

    public static void BadScanAction()
    {
        SystemSounds.Hand.Play();
    }

    /// <summary>
    /// A barcode read: false when the scanner was not started or no text field has the focus.
    /// </summary>
    public static bool Scan(string text)
    {
        TextBoxBase field = view == null ? null : Focused(view() as Control);
        if (field == null)
            return false;
        field.Text = text;
        return true;
    }

    static TextBoxBase Focused(Control c)
    {
        if (c == null)
            return null;
        if (c.Focused && c is TextBoxBase)
            return (TextBoxBase)c;
        foreach (Control child in c.Controls)
        {
            TextBoxBase f = Focused(child);
            if (f != null)
                return f;
        }
        return null;
    }
}
