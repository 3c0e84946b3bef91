/*
 * Builds the dashboard's settings from text looked up in StringTable by integer code: an acronym,
 * a company name, a splash path under the executable's folder, and a DriverAppControl for any app
 * whose Driver matches a table entry, or null for every other app.
 */
using VALBERIO.Dashboard;

sealed class AppDashboardConfig : DashboardConfig
{
    public AppDashboardConfig() : base() { }

    public override void Init()
    {
        AppLabel label = new AppLabel(GetAcronym(), GetCompany());
        label.x(true);
    }

    public override string GetAcronym()
    {
        return StringTable.v(252924857);
    }


    public override string GetCompany()
    {
        return StringTable.v(252924848);
    }


    public override AppControlAbs GetCustomApp(AppInfo ap)
    {
        if (ap.Driver == StringTable.v(252924833))
        {
            return new DriverAppControl(ap);
        }
        return null;
    }


    public override string GetSplashPath()
    {
        return Dashboard.GetExePath() + StringTable.v(252924823);
    }
}
