/*
 * Runs a Compare view as a dashboard app. OnStart initializes the view, decides whether data is
 * captured, starts the shared Logic and, only if that start succeeds, hands the view's scan
 * actions to Scanner. Key presses drive entry: a ready field moves focus on, and once no field
 * follows, Verify2 runs; any other key except Escape resets the affirmation.
 */
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using Compare;

public sealed class DriverAppControl : AppControlAbs
{
    public DriverAppControl(AppInfo info) : base(info) { }

    public override bool OnStart()
    {
        CompareApp().Init();
        AppInfo info = base.Logic.AppInfo;
        // Capture needs a save path, a data file name or a locked data file, and also more than
        // two Fields7 entries; a SavePath with only 2 fields still leaves CaptureData false.
        CompareApp().CaptureData = (!string.IsNullOrEmpty(info.SavePath) || !string.IsNullOrEmpty(info.DataFileName) || info.LockDataFile) && info.Fields7.Count > 2;
        if (base.Logic.Start(CompareApp(), false, true))
        {
            CompareApp().GoodScanAction = Scanner.GoodScanAction;
            CompareApp().BadScanAction = Scanner.BadScanAction;
            Scanner.Start(CompareApp);
            return true;
        }
        return false;
    }

    public override void OnKeyPressPreview(char input)
    {
        if (base.Logic.KeyPressed_ReturnTrueIfReady(input))
        {
            if (!base.Logic.FocusOnNextField())
            {
                // FocusOnNextField returning false is taken as the last field being filled, so
                // verification runs only at the end of entry.
                CompareApp().Verify2();
            }
        }
        else if (input != (char)Key.Escape)
        {
            CompareApp().ResetAffirmation();
        }
    }


    Compare.Compare CompareApp()
    {
        return (Compare.Compare)App;
    }

    protected override IAppView GetNewViewInstance()
    {
        return new Compare.Compare();
    }


    protected override void OnViewCreated()
    {
    }

    protected override void OnCleanup()
    {
        base.OnCleanup();
    }

    public override void OnModifyFieldInfo()
    {
    }

    public override void OnKeyUpPreview(int keyCode)
    {
    }

    public override void OnMouseMove()
    {
    }
}
