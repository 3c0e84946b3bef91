using System.Collections.Generic;

namespace VALBERIO.Dashboard.Properties
{
    /// <summary>
    /// The dashboard's hidden message strings. Their table is not in the tree and nothing fills
    /// it, so every lookup answers null.
    /// </summary>
    internal static class AppMessage
    {
        private static readonly Dictionary<string, string> table = new Dictionary<string, string>();

        internal static string eBYouMac
        {
            get { return Lookup("eBYouMac"); }
        }

        private static string Lookup(string name)
        {
            string text;
            table.TryGetValue(name, out text);
            return text;
        }
    }
}
