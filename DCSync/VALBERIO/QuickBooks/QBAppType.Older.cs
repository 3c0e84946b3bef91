/*
 * Numbers the app kinds as byte values, with Unknown as zero.
 */
namespace VALBERIO.QuickBooks
{
    #region QB Enums

    public enum QBAppType : byte
    {
        Unknown = 0,
        InvAdj = 1,
        PO = 2,
        SO = 3,//Not Supported
    }

    #endregion
}
