using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using FieldInfo = VALBERIO.Dashboard.FieldInfo;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using Xunit;

namespace DCSync.Tests
{
    public class DashboardTests
    {
        /// <summary>
        /// Gives `fields` small text boxes, F1..Fn, with display and capture order 1..n.
        /// </summary>
        static AppInfo App(string name, Color main, int fields)
        {
            var app = new AppInfo { FriendlyName = name + " app", AppName_Str = name, AppType = AppType.Standard, RGBMain = main };
            for (int i = 1; i <= fields; i++)
                app.AddField(new FieldInfo
                {
                    CaptureName = "c" + i, DisplayName = "F" + i, CntrlType = ControlType.SmallTextBox,
                    AllowedInput = AllowedInputType.Any, MaxLength = 20, DisplayOrder = (byte)i, CaptureOrder = (byte)i
                });
            return app;
        }

        /// <summary>
        /// The form is shown and pumped once, so its controls have handles before the tests draw,
        /// focus or click them.
        /// </summary>
        static Form Screen()
        {
            var form = new Form { ClientSize = new Size(240, 305) };
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Calls a protected On* handler. The overload is picked by the argument's runtime type, so
        /// it must match exactly, such as MouseEventArgs.
        /// </summary>
        static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        static List<Panel> Pages(CntrlDashboard2 dash)
        {
            return dash.Controls.OfType<Panel>().ToList();
        }

        [Fact]
        public void SuiteAppsShowAsTilesOnPagesWithGreyUplinkAndSettingsButton()
        {
            using (Form form = Screen())
            {
                var launcher = new DashboardLauncher(form);
                var apps = new List<AppInfo> { App("a", Color.Red, 1), App("b", Color.Blue, 1), App("c", Color.Green, 1), App("d", Color.Navy, 1),
                    new AppInfo { FriendlyName = "DC Uplink", AppName_Str = DCSuiteXML.DC_UPLINK } };
                int pressed = 0;
                // AppsPerPage "4" splits the five apps into pages of 4 and 1. BackColor is given
                // as "R,G,B" text.
                launcher.Show(apps, new SuiteInfo { AppsPerPage = "4", BackColor = "0,0,64" }, () => pressed++);

                List<Panel> pages = Pages(launcher.Dashboard);
                Assert.Equal(new[] { 4, 1 }, pages.Select(p => p.Controls.Count));
                var tiles = pages.SelectMany(p => p.Controls.Cast<CntrlAppButton>()).ToList();
                Assert.Equal(new[] { "a", "b", "c", "d", DCSuiteXML.DC_UPLINK }, tiles.Select(t => t.AppInfo.AppName));
                // The uplink tile is always last and is expected unlicensed here.
                Assert.False(((AppButtonDCUplink)tiles[4]).Licensed);
                using (var bmp = new Bitmap(tiles[0].Width, tiles[0].Height))
                {
                    tiles[0].DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                    // Pixel (1,1) sits inside the tile's border area and must show the app's main
                    // colour.
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(1, 1).ToArgb());
                }
                Assert.Equal(Color.FromArgb(0, 0, 64).ToArgb(), launcher.Dashboard.BackColor.ToArgb());

                // The settings button: its middle calls SettingsBtnPressed, its right end turns the page.
                PictureBox settings = launcher.Dashboard.Controls.OfType<PictureBox>().Single(p => p.Name == "settingsBtn");
                Action<int> press = x =>
                {
                    Thread.Sleep(400);                  // past the button delay
                    Raise(settings, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, 30, 0));
                    Raise(settings, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, 30, 0));
                };
                Delay.End();
                // With a client width of 240, x=120 is the middle and calls the callback. x=230 is
                // the right end, which only turns the page, so the count stays 1.
                press(120);
                Assert.Equal(1, pressed);
                press(230);
                Assert.Equal(1, pressed);
                Assert.Equal(pages[1], launcher.Dashboard.Controls.OfType<Panel>().First());
            }
        }

        [Fact]
        public void SuiteWithoutAppsPerPageShowsNineTilesAPage()
        {
            using (Form form = Screen())
            {
                var launcher = new DashboardLauncher(form);
                // Without AppsPerPage a page takes nine tiles, so 12 apps give 9 + 3.
                launcher.Show(Enumerable.Range(1, 12).Select(i => App("a" + i, Color.Red, 1)).ToList(), new SuiteInfo(), null);
                Assert.Equal(new[] { 9, 3 }, Pages(launcher.Dashboard).Select(p => p.Controls.Count));
            }
        }

        [Fact]
        public void TileStartsItsAppWhichTakesKeysUntilLeft()
        {
            using (Form form = Screen())
            {
                var launcher = new DashboardLauncher(form);
                launcher.Show(new List<AppInfo> { App("a", Color.Red, 1), App("b", Color.Blue, 2) }, new SuiteInfo { AppsPerPage = "9" }, null);
                CntrlAppButton tile = Pages(launcher.Dashboard)[0].Controls.Cast<CntrlAppButton>().Single(t => t.AppInfo.AppName == "b");
                // Starting app b puts its view in place of the dashboard. Focus begins on F1, and
                // Enter in a text box moves it to F2.
                Raise(tile, "OnClick", EventArgs.Empty);

                var app = Assert.IsType<AppLogic>(launcher.Running);
                Control view = (Control)app.App;
                Assert.Same(view, form.Controls[0]);
                Assert.Equal("F1", app.Logic.LastFocusedFieldInfo.DisplayName);
                Raise(view.Controls.OfType<Control>().SelectMany(Descendants).OfType<TextBoxPlus>().First(), "OnKeyPress", new KeyPressEventArgs('\r'));
                Assert.Equal("F2", app.Logic.LastFocusedFieldInfo.DisplayName);

                // Leave disposes the app's view and puts the dashboard back as the form's first
                // control.
                launcher.Leave();
                Assert.Null(launcher.Running);
                Assert.True(view.IsDisposed);
                Assert.Same(launcher.Dashboard, form.Controls[0]);
            }
        }

        static IEnumerable<Control> Descendants(Control c)
        {
            // The control itself and all nested controls, depth first.
            return new[] { c }.Concat(c.Controls.OfType<Control>().SelectMany(Descendants));
        }

        [Fact]
        public void ClockLabelOfAStartedAppTicks()
        {
            using (Form form = Screen())
            {
                AppInfo app = App("clock", Color.Red, 0);
                app.AddField(new FieldInfo { CaptureName = "t", DisplayName = "Time", CntrlType = ControlType.SmallLabelBox,
                    DefaultValType = DefaultValType.DateTimeLabel, DefaultValue = "HH:mm:ss", DisplayOrder = 1 });
                var launcher = new DashboardLauncher(form);
                launcher.Show(new List<AppInfo> { app, App("empty", Color.Red, 0) }, new SuiteInfo(), null);
                Assert.True(launcher.StartApp(0));
                LabelPlus clock = Descendants((Control)launcher.Running.App).OfType<LabelPlus>().Single();
                string shown = clock.Text;
                // Waits at most 150 × 10 ms = 1.5 s. HH:mm:ss changes each second, so a working
                // clock changes within that time.
                for (int i = 0; i < 150 && clock.Text == shown; i++) { Application.DoEvents(); Thread.Sleep(10); }
                Assert.NotEqual(shown, clock.Text);
                // A double click on the count button clears a form that has no field to focus.
                Assert.True(launcher.StartApp(1));
                // The second app has no fields, so the double click must go through without any
                // field to focus.
                Raise(((VALBERIOApp)launcher.Running.App).VALBERIOButton1, "OnDoubleClick", EventArgs.Empty);
                launcher.Leave();
            }
        }

        [Fact]
        public void CompareAppGivesGoodFeedbackForEqualScansAndBadForDifferentOnes()
        {
            using (Form form = Screen())
            {
                // The view is added to the shown form before OnStart, because Scanner.Scan only
                // writes into a text field that has the focus.
                var driver = new DriverAppControl(App("cmp", Color.Teal, 3));
                var view = (Compare.Compare)driver.App;
                form.Controls.Add(view);
                Assert.True(driver.OnStart());
                string feedback = "";
                // Both feedback delegates are replaced, so a test run records each good or bad
                // result instead of sounding it.
                view.GoodScanAction = () => feedback += "good;";
                view.BadScanAction = () => feedback += "bad;";

                Action<string> scan = code =>
                {
                    // A false here means no text field had the focus. Enter then commits the
                    // scanned text.
                    Assert.True(Scanner.Scan(code));
                    driver.OnKeyPressPreview('\r');
                };
                scan("4711");
                scan("4711");
                Assert.Equal("good;", feedback);
                Label affirmation = Descendants(view).OfType<Label>().Single(l => l.Text == "MATCH");
                Assert.True(affirmation.Visible);

                driver.OnKeyPressPreview('x');          // a new entry puts the affirmation away
                Assert.False(affirmation.Visible);
                // After 'x' the next scan fills the second field again. 4712 differs from 4711 and
                // gives bad feedback.
                scan("4712");                           // into the second field again
                Assert.Equal("good;bad;", feedback);
                driver.Dispose();
            }
        }

        [Fact]
        public void StartConfigAnswersNullWithItsStringsHiddenAndStartsStandardApps()
        {
            // AppDashboardConfig is a non-public type outside any namespace, so it is created by
            // reflection with nonPublic set.
            var config = (DashboardConfig)Activator.CreateInstance(typeof(DashboardConfig).Assembly.GetType("AppDashboardConfig"), true);
            config.Init();
            Assert.Null(config.GetAcronym());
            Assert.Null(config.GetCompany());
            // The custom driver is hidden too: no app becomes a DriverAppControl.
            DashboardConfig.Current = config;
            try
            {
                Assert.IsType<AppLogic>(DashboardLauncher.CreateApp(App("plain", Color.Red, 1)));
            }
            finally
            {
                // Current is reset even if the assert fails, so later tests start with no config.
                DashboardConfig.Current = null;
            }
        }
    }
}
