namespace VALBERIO.Dashboard
{
    /// <summary>
    /// What a product built on the dashboard supplies to it: acronym, company, splash image and
    /// apps of its own. The start creates one and calls Init(); Current holds it for the tiles.
    /// </summary>
    public abstract class DashboardConfig
    {
        public DashboardConfig()
        {
        }

        /// <summary>
        /// The config the start created, or null; asked first when a tile starts its app.
        /// </summary>
        public static DashboardConfig Current { get; set; }

        public virtual void Init()
        {
        }

        public virtual string GetAcronym()
        {
            return null;
        }

        public virtual string GetCompany()
        {
            return null;
        }

        /// <summary>
        /// null: the dashboard starts the app itself.
        /// </summary>
        public virtual AppControlAbs GetCustomApp(AppInfo ap)
        {
            return null;
        }

        public virtual string GetSplashPath()
        {
            return null;
        }
    }
}
