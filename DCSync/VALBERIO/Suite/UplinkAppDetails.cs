using VALBERIO.Dashboard;

namespace VALBERIO.Suite
{
    /// <summary>
    /// The DC Uplink app that Manager adds to a suite.
    /// </summary>
    internal static class UplinkAppDetails
    {
        public const string FRIENDLY_NAME = DCSuiteXML.DC_UPLINK;

        /// <summary>
        /// Built-in apps are driven by their own name.
        /// </summary>
        public const string DRIVER_NAME = DCSuiteXML.DC_UPLINK;
    }
}
