using System.Collections.Generic;

namespace RENNOREL.Help
{
    /// <summary>
    /// The hidden string table of the QuickBooks part (h.k(850) and the like): messages, file and
    /// element names and SQL fragments stored by number. Nothing fills the table in this copy (no
    /// data, no decoder), so every lookup answers null.
    /// </summary>
    public static class Help
    {
        static readonly Dictionary<int, string> table = new Dictionary<int, string>();

        public static string k(int key)
        {
            string value;
            table.TryGetValue(key, out value);
            return value;
        }
    }

    /// <summary>
    /// The hidden constants of the same table (alias A); no member is read in this copy.
    /// </summary>
    public static class Const
    {
    }
}
