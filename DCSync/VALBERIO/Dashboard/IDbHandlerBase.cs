namespace VALBERIO.Dashboard
{
    /// <summary>
    /// The database handler a DataHandler hands out; implemented by VALBERIO.Database2.DbHandlerBase.
    /// </summary>
    public interface IDbHandlerBase
    {
    }
}
