namespace VALBERIO.Dashboard
{
    /// <summary>
    /// What a running app's screen is doing; a started app is in Standard (capturing records).
    /// </summary>
    public enum AppMode
    {
        None,
        Standard,
        View,
        Edit
    }
}
