/// <summary>
/// Empty data handler.
/// </summary>
internal sealed class DashboardPlaceholder : DataHandlerBase
{
    /// <summary>
    /// Adds nothing, so all behaviour comes from DataHandlerBase.
    /// </summary>
    public DashboardPlaceholder()
    {
    }
}
