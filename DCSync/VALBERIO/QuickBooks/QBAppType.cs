/*
 * Byte-backed application kinds; the byte value appears in cache file names.
 */
namespace VALBERIO.QuickBooks
{
    public enum QBAppType : byte
    {
        Unknown,
        InvAdj,
        PO,
        SO
    }
}
