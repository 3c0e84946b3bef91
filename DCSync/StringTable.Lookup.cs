// The rest of the hidden string table's runtime (StringTable.cs). Nothing fills the table s and
// nothing here decodes: every lookup answers null.

internal static partial class StringTable
{
    [System.Flags]
    private enum j
    {
    }

    internal static string v(int code)
    {
        return s.Find(code);
    }
}

internal sealed partial class AppLabel
{
    /// <summary>
    /// What the hidden runtime does with the title is not known; its parts are hidden strings,
    /// so the title is empty here and nothing is shown.
    /// </summary>
    internal void x(bool show)
    {
    }
}
