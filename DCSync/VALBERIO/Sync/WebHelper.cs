using System;
using System.Diagnostics;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Opens the maker's pages in the browser. Their addresses are DC Sync settings ("MainSite",
    /// "ProductList"); with no address, or where no browser can be started, the call does nothing:
    /// it never holds up or fails the caller.
    /// </summary>
    internal static class WebHelper
    {
        public static void GoToMainSite() { Open(DC.Settings.GetText("MainSite")); }

        public static void GoToProductList() { Open(DC.Settings.GetText("ProductList")); }

        static void Open(string url)
        {
            try
            {
                if (!String.IsNullOrEmpty(url))
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
            }
        }
    }
}
