/*
 * Names the two kinds of lookup source: character-delimited text or Excel.
 */
namespace VALBERIO.Sync
{
    public enum LookupType : byte
    {
        /// <summary>
        /// Value 0, so an unset LookupType reads as CharDelimited.
        /// </summary>
        CharDelimited,
        Excel
    }
}
