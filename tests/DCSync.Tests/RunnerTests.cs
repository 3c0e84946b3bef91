using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using VALBERIO.Common;
using VALBERIO.Dashboard;
using VALBERIO.DashUI;
using Xunit;
using FieldInfo = VALBERIO.Dashboard.FieldInfo;

namespace DCSync.Tests
{
    /// <summary>
    /// The app runner (AppLogic, ControlLogic, DashUI) on a form, each run on its own STA thread,
    /// with an app loaded from a suite file. Keys go to the focused control as WM_CHAR / WM_KEYUP
    /// messages; the form forwards them to the app as the dashboard does (KeyPreview).
    /// </summary>
    public class RunnerTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "dcsync-runner-" + Guid.NewGuid().ToString("N"));

        public RunnerTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { try { Directory.Delete(_dir, true); } catch { } }

        /// <summary>
        /// DisplayOrder and CaptureOrder both take i. CntrlType 2 gives a text box, 3 a radio
        /// group, and 0 no control, as StandardApp checks.
        /// </summary>
        static string Field(int i, string name, int ctl, string extra)
        {
            return "<Field><DisplayName>" + name + "</DisplayName><DisplayOrder>" + i + "</DisplayOrder><CntrlType>" + ctl
                + "</CntrlType><CaptureName>" + name + "</CaptureName><CaptureOrder>" + i + "</CaptureOrder>" + extra + "</Field>";
        }

        /// <summary>Item (upper case, lockable), Qty (digits, 1-4), Lot ("##-##"), a hidden time stamp, Grade (radio, page 2).</summary>
        AppInfo LoadApp()
        {
            string xml = "<DCSuite><AppInfo><App><AppName>Receiving</AppName><FriendlyName>Receiving</FriendlyName><AppOrder>1</AppOrder>"
                + "<AppType>1</AppType><RGBMain>0,96,160</RGBMain><RGBSelect>90,90,90</RGBSelect><Fields>"
                + Field(1, "Item", 2, "<AllowedInput>3</AllowedInput><AllowedChars>3</AllowedChars><MaxLength>6</MaxLength><MinLength>1</MinLength><CharCase>1</CharCase><LockType>1</LockType>")
                + Field(2, "Qty", 2, "<AllowedInput>3</AllowedInput><AllowedChars>4</AllowedChars><MaxLength>4</MaxLength><MinLength>1</MinLength>")
                + Field(3, "Lot", 2, "<AllowedInput>3</AllowedInput><AllowedChars>##-##</AllowedChars><MaxLength>5</MaxLength><MinLength>5</MinLength>")
                + Field(4, "Stamp", 0, "<DefaultValType>3</DefaultValType><DefaultValue>yyyyMMdd</DefaultValue>")
                + Field(5, "Grade", 3, "<MaxLength>2</MaxLength><DefaultValType>1</DefaultValType><DefaultValue>A|a|B|b</DefaultValue>")
                + "</Fields></App></AppInfo></DCSuite>";
            string path = Path.Combine(_dir, DCSuiteXML.FILENAME);
            File.WriteAllText(path, xml);
            return DCSuiteXML.LoadFromFile(path).Apps[0];
        }

        sealed class Run
        {
            public readonly AppLogic App;
            public readonly VALBERIOApp View;
            public readonly Form Form;

            public Run(AppInfo info, Action<VALBERIOApp> beforeStart = null)
            {
                App = new AppLogic(info);
                View = (VALBERIOApp)App.App;
                // KeyPreview hands every key to the form before the focused control, and the form
                // passes it on to the app.
                Form = new Form { ClientSize = new Size(240, 305), KeyPreview = true };
                Form.Controls.Add(View);
                Form.KeyPress += (s, e) => App.OnKeyPressPreview(e.KeyChar);
                Form.KeyUp += (s, e) => App.OnKeyUpPreview(e.KeyValue);
                // Controls added here exist before the form is shown and before OnStart looks for
                // them.
                if (beforeStart != null) beforeStart(View);
                Form.Show();
                // Pumping lets the handles be created and the form be shown before the app starts.
                Pump(50);
                Assert.True(App.OnStart());
                Pump(300);  // Delay opens input 200 ms after the start
            }

            public ControlLogic Logic { get { return App.Logic; } }
            public string Focused { get { return Logic.LastFocusedFieldInfo.DisplayName; } }
            /// <summary>
            /// Each text box carries its FieldInfo in Tag; each page carries its index.
            /// </summary>
            public TextBoxPlus Box(string name) { return Fields<TextBoxPlus>().Single(t => ((FieldInfo)t.Tag).DisplayName == name); }
            public PanelEx Page(int i) { return View.Controls.OfType<PanelEx>().Single(p => (int)p.Tag == i); }

            public List<T> Fields<T>()
            {
                return View.Controls.OfType<PanelEx>().SelectMany(p => p.Controls.OfType<T>()).ToList();
            }

            public void Type(string keys)
            {
                foreach (char c in keys)
                    Send((Control)Logic.LastFocusedField, 0x0102, c);
                Pump(20);
            }

            public void Key(Keys k)
            {
                // 0x0101 is WM_KEYUP, carrying the key code.
                Send((Control)Logic.LastFocusedField, 0x0101, (int)k);
                Pump(20);
            }

            static void Send(Control c, int msg, int wParam)
            {
                // Calling WndProc directly handles the message at once, with no queue; reading
                // Handle creates the handle if it is missing.
                var args = new object[] { Message.Create(c.Handle, msg, (IntPtr)wParam, IntPtr.Zero) };
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, args);
            }
        }

        static void Pump(int ms)
        {
            // This pumps at least once and then keeps going until ms have passed, in steps of
            // about 5 ms.
            var end = DateTime.Now.AddMilliseconds(ms);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
        }

        static void OnUi(Action a)
        {
            Exception err = null;
            var t = new Thread(() => { try { a(); } catch (Exception e) { err = e; } });
            // WinForms controls need an STA thread, and each test gets a fresh one.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            // Rethrowing through ExceptionDispatchInfo keeps the original stack trace on the test
            // thread.
            if (err != null) ExceptionDispatchInfo.Capture(err).Throw();
        }

        [Fact]
        public void StandardApp_ShowsTitleButtonsPagesAndFocusesFirstField()
        {
            AppInfo info = LoadApp();
            OnUi(() =>
            {
                var run = new Run(info);
                Assert.Equal("Receiving", run.View.TitleLabel.Text);
                Assert.Equal(info.RGBMain, run.View.TitleLabel.BackColor);
                Assert.True(run.View.VALBERIOButton1.CountMode);
                Assert.Equal(new[] { "&Clear", "&View" }, new[] { run.View.VALBERIOButton2.Text, run.View.VALBERIOButton3.Text });
                // The buttons sit in three slots 80 apart across the 240-wide form.
                Assert.Equal(new[] { 0, 80, 160 }, new[] { run.View.VALBERIOButton1.Left, run.View.VALBERIOButton2.Left, run.View.VALBERIOButton3.Left });
                Assert.All(new Control[] { run.View.VALBERIOButton1, run.View.VALBERIOButton2, run.View.VALBERIOButton3 }, b => Assert.Equal(info.RGBMain, b.BackColor));
                // Item, Qty and Lot on page 0; the radio group on page 1; the hidden stamp has no control.
                Assert.Equal(2, run.Logic.PageCount);
                Assert.Equal(3, run.Page(0).Controls.OfType<TextBoxPlus>().Count());
                Assert.Single(run.Page(1).Controls.OfType<RBtnGroupBox>());
                Assert.Equal("Item", run.Focused);
                Assert.True(run.Box("Item").Focused);
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, run.Logic.CaptureFields.Select(c => (int)((FieldInfo)c.Tag).CaptureOrder));

                // A press on the label over a button's middle is the button's; count mode keeps its slot.
                var colors = new List<Color>();
                run.View.VALBERIOButton2.BackColorChanged += (s, e) => colors.Add(run.View.VALBERIOButton2.BackColor);
                Label text = run.View.VALBERIOButton2.Controls.OfType<Label>().Single();
                foreach (string m in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(text, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 40, 10, 0) });
                // The press shows the select color and then restores the main color.
                Assert.Equal(new[] { info.RGBSelect, info.RGBMain }, colors);
                run.View.VALBERIOButton3.CountMode = true;
                Assert.Equal(160, run.View.VALBERIOButton3.Left);
                run.Form.Close();
            });
        }

        [Fact]
        public void Keyboard_FiltersCharactersMovesBetweenFieldsAndEscPressesSecondButton()
        {
            AppInfo info = LoadApp();
            OnUi(() =>
            {
                var run = new Run(info);
                run.Type("ab-1cdefg");                      // '-' is not alphanumeric; upper case; MaxLength 6
                Assert.Equal("AB1CDE", run.Box("Item").Text);
                run.Box("Item").SelectAll();                // a selected text is replaced, full or not
                run.Type("x");
                Assert.Equal("X", run.Box("Item").Text);
                run.Type("\r");
                Assert.Equal("Qty", run.Focused);
                run.Type("x12345");                         // digits only, MaxLength 4
                Assert.Equal("1234", run.Box("Qty").Text);
                run.Type("\r");
                Assert.Equal("Lot", run.Focused);
                Assert.Equal("  -  ", run.Box("Lot").Text);
                run.Type("123\b");                          // the mask skips '-'; backspace writes '0' and steps back
                Assert.Equal("12-0 ", run.Box("Lot").Text);
                run.Type("45");
                Assert.Equal("12-45", run.Box("Lot").Text);
                run.Key(Keys.Up);                           // first Up: caret to the start
                Assert.Equal("Lot", run.Focused);
                run.Key(Keys.Up);
                Assert.Equal("Qty", run.Focused);
                run.Key(Keys.Down);                         // Up left all of Qty selected, so Down moves on
                Assert.Equal("Lot", run.Focused);

                var colors = new List<Color>();
                run.View.VALBERIOButton2.BackColorChanged += (s, e) => colors.Add(run.View.VALBERIOButton2.BackColor);
                run.Type("\u001b");
                Assert.Equal(new[] { info.RGBSelect, info.RGBMain }, colors);
                run.Key(Keys.Up);                           // right after a press, arrow keys wait for the Delay
                Assert.Equal("Lot", run.Focused);
                run.Form.Close();
            });
        }

        [Fact]
        public void Enter_IntoTheRadioField_FocusesItsGroupAndTurnsToItsPage()
        {
            AppInfo info = LoadApp();
            OnUi(() =>
            {
                var run = new Run(info);
                // This types A into Item, 1 into Qty and 12-34 into Lot; the last Enter skips the
                // hidden stamp and lands on Grade.
                run.Type("a\r1\r1234\r");
                Assert.Equal("Grade", run.Focused);
                // The page slides in, so the test waits up to 100 rounds of at least 10 ms.
                for (int i = 0; i < 100 && run.Page(1).Top != 20; i++) Pump(10);
                Assert.Equal(20, run.Page(1).Top);
                run.Form.Close();
            });
        }

        [Fact]
        public void Padlock_LocksFieldAndBarcodesFollowTheFieldRules()
        {
            AppInfo info = LoadApp();
            OnUi(() =>
            {
                var run = new Run(info);
                run.Type("ab1");
                // Only Item has a LockType, so there is one padlock.
                var padlock = run.Fields<PictureBoxPlus>().Single();
                typeof(PictureBox).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(padlock, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
                Pump(20);
                Assert.True(run.Box("Item").ReadOnly);
                Assert.Equal(Color.Orange, run.Box("Item").BackColor);
                Assert.Equal("Qty", run.Focused);           // locking moves on to the next open field

                Assert.False(run.Logic.SetBarcodeToFocusField("12345"));  // longer than MaxLength
                Assert.False(run.Logic.SetBarcodeToFocusField("1a"));     // not digits
                Assert.True(run.Logic.SetBarcodeToFocusField("42"));
                Assert.Equal("42", run.Box("Qty").Text);

                run.Type("\r");
                Assert.Equal("Lot", run.Focused);
                Assert.False(run.Logic.SetBarcodeToFocusField("1a-34"));
                Assert.True(run.Logic.SetBarcodeToFocusField("12-34"));
                Assert.False(run.Logic.SetBarcode(run.Box("Item"), "XYZ")); // a locked field takes no scan
                Assert.Equal("AB1", run.Box("Item").Text);
                run.Form.Close();
            });
        }

        [Fact]
        public void Pages_MoveToPageSlidesTheNextPageIntoView()
        {
            AppInfo info = LoadApp();
            OnUi(() =>
            {
                var run = new Run(info);
                Assert.Equal(20, run.Page(0).Top);
                Assert.Equal(259, run.Page(1).Top);        // waiting below, behind the buttons
                run.Logic.MoveToPage(1);
                for (int i = 0; i < 100 && run.Page(1).Top != 20; i++) Pump(10);
                Assert.Equal(20, run.Page(1).Top);
                Assert.True(run.Page(0).Bottom <= 20);
                Assert.False(Delay.Yes);                  // the slide blocks input only while it runs

                // Enabling the pages again shows page 0 and counts from it.
                var htl = typeof(ControlLogic).GetField("hideTabLogic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.Logic);
                var pages = (PanelManager)htl.GetType().GetField("pages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(htl);
                pages.EnablePages(false);
                pages.EnablePages(true);
                Assert.Equal(20, run.Page(0).Top);
                run.Logic.MoveToPage(1);
                for (int i = 0; i < 100 && run.Page(1).Top != 20; i++) Pump(10);
                Assert.Equal(20, run.Page(1).Top);
                run.Form.Close();
            });
        }

        [Fact]
        public void Grid_HeldByTheView_SelectsRowsAndReportsArrowHits()
        {
            AppInfo info = LoadApp();
            OnUi(() =>
            {
                var dt = new DataTable("Rows");
                dt.Columns.Add("Id"); dt.Columns.Add("Item");
                dt.Rows.Add("1", "A1"); dt.Rows.Add("2", "B2"); dt.Rows.Add("3", "C3");
                var hits = new List<char>();
                int counts = 0;
                // Asking for the interface type gives a DataGridEx.
                var grid = (DataGridEx)CntlHelp.CreateView(typeof(IDataGridEx));
                // What DataHandler.InitDataGrid leaves undone (the first commit's DataHandler holds no records).
                var run = new Run(info, v =>
                {
                    grid.Bounds = new Rectangle(5, 25, 230, 100);
                    v.Controls.Add(grid);
                    grid.UpdateRecordCount = () => counts++;
                    // The filter accepts every row, and hits collects the characters the grid
                    // reports.
                    grid.Init(v, info.RGBSelect, dt, c => true, hits.Add, k => { });
                });
                Assert.Same(grid, run.Logic.Grid);
                var widths = grid.TableStyles[0].GridColumnStyles.Cast<DataGridColumnStyle>().Select(c => c.Width).ToList();
                // With a 230-wide grid the widths sum to 225.
                Assert.Equal(grid.Width - 5, widths.Sum());  // every column sized; the last fills the rest
                grid.MoveToAndSelectFirstRow();
                Assert.Equal("A1", grid.GetSelectedRowValue(1));
                grid.MoveToAndSelectNext();
                grid.MoveToAndSelectNext();
                Assert.Equal("C3", grid.GetSelectedRowValue(1));
                grid.MoveToAndSelectFirstRow();
                grid.MoveToAndSelectLastRow();
                Assert.Equal("C3", grid.GetSelectedRowValue(1));
                // Moving the selection asks for the record count to be updated.
                Assert.True(counts > 0);

                grid.DataGridExpand(true);
                var strip = run.View.Controls.OfType<ScrollBarEx>().Single();
                // Expanding makes the grid 201 × 201 and adds a scroll strip that is BarHeight + 2
                // wide.
                Assert.Equal(new Size(201, 201), grid.Size);
                Assert.Equal(strip.BarHeight + 2, strip.Width);
                // A release near the strip's lower end, at y 190 of 201, reports 'D'.
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(strip, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 190, 0) });
                Assert.Equal(new[] { 'D' }, hits);
                run.Form.Close();
            });
        }
    }
}
