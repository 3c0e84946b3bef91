namespace VALBERIO.Dashboard.Button
{
    /// <summary>
    /// Tags of an app node that AppButtonInfo reads: the element names of AppInfo.
    /// </summary>
    public static class App
    {
        public const string v_appnameTag = nameof(AppInfo.AppName);
        public const string v_friendlynameTag = nameof(AppInfo.FriendlyName);
        public const string v_rgbmainTag = nameof(AppInfo.RGBMain);
        public const string v_rgbsecondTag = nameof(AppInfo.RGBSecond);
        public const string v_apporderTag = nameof(AppInfo.AppOrder);
        public const string v_apptypeTag = nameof(AppInfo.AppType);
        public const string v_driverTag = nameof(AppInfo.Driver);
    }
}
