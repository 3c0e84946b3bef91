// AppInfoFull (in Dashboard and QuickBooks) names the app with everything AppInfo already holds
// (ColModified, UseRGBSecond, colours, lookups): it is AppInfo.
global using AppInfoFull = VALBERIO.Dashboard.AppInfo;
