using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using QBFC13Lib;
using VALBERIO.Dashboard.Network;
using VALBERIO.QuickBooks;
using VALBERIO.Sync;
using VALBERIO.Sync.QuickBooks;
using Xunit;

namespace DCSync.Tests
{
    public class QuickBooksTests : IDisposable
    {
        /// <summary>
        /// Each xUnit test gets a new instance, so every test works in its own temporary folder,
        /// which Dispose removes.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "dcsync-qb-" + Guid.NewGuid().ToString("N"));

        public QuickBooksTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>A company file of the QuickBooks stand-in: the country, an account and items (list ID, name, quantity).</summary>
        internal static string Company(string path, string country, params string[] items)
        {
            // The account's FullName "Shrink" is the account name DoInventoryAdjust and Merge
            // pass, and the table name in the device files.
            XElement root = new XElement("QBCompanyFile", new XAttribute("Country", country),
                new XElement("Account", new XAttribute("ListID", "A1"), new XAttribute("FullName", "Shrink")));
            foreach (string item in items)
            {
                // Each item is "listID:name:quantity"; for example "I1:Bolt:10" gives ListID I1,
                // Name and FullName Bolt, and QuantityOnHand 10. A string with fewer than two
                // colons throws IndexOutOfRangeException.
                string[] p = item.Split(':');
                root.Add(new XElement("ItemInventory", new XAttribute("ListID", p[0]), new XAttribute("Name", p[1]),
                    new XAttribute("FullName", p[1]), new XAttribute("QuantityOnHand", p[2]), new XAttribute("TimeModified", "2020-01-01T00:00:00")));
            }
            new XDocument(root).Save(path);
            return path;
        }

        internal static string Quantities(string company)
        {
            // Quantities are joined in document order, for example "7.5,8".
            return string.Join(",", XDocument.Load(company).Root.Elements("ItemInventory").Select(e => (string)e.Attribute("QuantityOnHand")));
        }

        [Fact]
        public void ConnectReadsVersionsAndTheCompanysCountry()
        {
            string co = Company(Path.Combine(_dir, "co.qbw"), "CA");
            using (QBConnect conn = new QBConnect("DC Sync", co))
            {
                Assert.Equal(13, conn.Major);
                Assert.Equal(0, conn.Minor);
                conn.GetRequest().AppendHostQueryRq();
                conn.DoRequests();
                Assert.Equal("CA", ((IHostRet)conn.GetNextResponseDetail()).Country.GetValue());
            }
        }

        [Fact]
        public void AFailedConnectTearsDownSoTheNextUseConnects()
        {
            string co = Path.Combine(_dir, "later.qbw");
            using (QBConnect conn = new QBConnect("DC Sync", co))
            {
                // The company file does not exist yet, so the first read fails. Once the file is
                // written, the same connection connects, which shows the failed attempt left
                // nothing half open.
                Assert.ThrowsAny<Exception>(() => conn.Major);
                Company(co, "US");
                Assert.Equal(13, conn.Major);
            }
        }

        [Fact]
        public void InventoryAdjustChangesQuantitiesOrNothingOnABadLine()
        {
            string co = Company(Path.Combine(_dir, "co.qbw"), "US", "I1:Bolt:10", "I2:Nut:5");
            DataTable table = new DataTable();
            table.Columns.Add("ListID"); table.Columns.Add("ItemRef"); table.Columns.Add("QtyDifference");
            // One line is matched by ListID with an empty ItemRef and the next by name with an
            // empty ListID. The result is 10 - 2.5 = 7.5 and 5 + 3 = 8.
            table.Rows.Add("I1", "", "-2.5");
            table.Rows.Add("", "Nut", "3");
            using (QBConnect conn = new QBConnect("DC Sync", co))
            {
                QBRequests.DoInventoryAdjust(conn, "Shrink", table);
                Assert.Equal("7.5,8", Quantities(co));

                // Washer is not an item, so the request fails. The table still holds the two good
                // lines, and applying them again would give 5,11; the unchanged "7.5,8" shows that
                // no line of the failed request was applied.
                table.Rows.Add("", "Washer", "1");
                QBResponseException ex = Assert.Throws<QBResponseException>(() => QBRequests.DoInventoryAdjust(conn, "Shrink", table));
                Assert.Equal(3140, ex.StatusCode);
                Assert.Equal("7.5,8", Quantities(co));

                // A fresh request with nothing appended is refused as well.
                conn.GetRequest();
                Assert.Throws<QBResponseException>(() => conn.DoRequests());
            }
        }

        [Fact]
        public void SuiteCleanUpDeletesTheCacheFilesOfAQuickBooksAppOnly()
        {
            // Cache files are named by the list type plus the company ID.
            string cache = Path.Combine(_dir, "ItemInventory-3.db"), other = Path.Combine(_dir, "ItemInventory-4.db");
            File.WriteAllText(cache, ""); File.WriteAllText(other, "");
            QBAppInfo app = new QBAppInfo { QBType = QBAppType.InvAdj };
            app.QBCo = new QBCompanyEx(app) { ID = 4 };
            // A plain AppInfo is no QuickBooks app, so the file of company 4 stays.
            QBHelp.DeleteUnusedDbsFromSuite(_dir, new VALBERIO.Dashboard.AppInfo(), new VALBERIO.Dashboard.DCSuiteXML());
            Assert.True(File.Exists(other));
            // Only the file of the given app's company ID goes; ID 4 stays even though the empty
            // suite uses it nowhere.
            app.QBCo.ID = 3;
            QBHelp.DeleteUnusedDbsFromSuite(_dir, app, new VALBERIO.Dashboard.DCSuiteXML());
            Assert.False(File.Exists(cache));
            Assert.True(File.Exists(other));
        }

        [Fact]
        public void ImportNewRegistersEachCompanyFileOnceAndMergeSendsTheAdjustment()
        {
            string a = Company(Path.Combine(_dir, "a.qbw"), "US"), b = Company(Path.Combine(_dir, "b.qbw"), "US");
            // The jobs run inside the program's domain through a MarshalByRefObject proxy, so the
            // message boxes they show there are closed by their own presser.
            using (var host = new ProgramHost())
            {
                var jobs = host.Probe.New<QBJobs>();
                // Both apps on a share company ID 0, b gets ID 1, and the first app's flags print
                // as "Read".
                Assert.Equal("0 0 1 Read", jobs.Import(a, b));
                // There are three results: the row for Bolt fails because co has no items, the
                // file without rows reports NO_DATA_ROWS, and the missing file fails while filling
                // its table.
                Assert.Equal("FAILED There is an invalid reference to QuickBooks Item \"Bolt\" in the InventoryAdjustment line. | NO_DATA_ROWS True | FAILED [DbHandlerBase.FillTable]: ",
                    jobs.Merge(a, _dir));
            }
        }

        [Fact]
        public void TheLauncherRunsAQuickBooksAppOnTheScreenWithItsFieldsAndKeys()
        {
            using (Form form = new Form { ClientSize = new System.Drawing.Size(240, 305) })
            {
                form.Show();
                var app = new QBAppInfo { FriendlyName = "Stock count", AppName_Str = "qb", QBType = QBAppType.InvAdj };
                app.AddField(new VALBERIO.Dashboard.FieldInfo { CaptureName = "c1", DisplayName = "Item", CntrlType = VALBERIO.Dashboard.ControlType.SmallTextBox,
                    AllowedInput = VALBERIO.Dashboard.AllowedInputType.Any, CharCase = VALBERIO.Dashboard.CharCaseType.Upper, MaxLength = 20, DisplayOrder = 1, CaptureOrder = 1 });
                var launcher = new VALBERIO.DashUI.DashboardLauncher(form);
                launcher.Show(new List<VALBERIO.Dashboard.AppInfo> { app }, new VALBERIO.Dashboard.SuiteInfo { AppsPerPage = "9" }, null);
                Assert.True(launcher.StartApp(0));

                var qb = Assert.IsType<QBControl>(launcher.Running);
                var view = Assert.IsType<VALBERIO.QuickBooks.QuickBooks>(qb.App);
                // The launcher puts the app's view on the form as its first control.
                Assert.Same(view, form.Controls[0]);
                Assert.Equal("Stock count", view.TitleLabel.Text);
                Assert.Equal(new[] { "&Clear", "&View" }, new[] { view.VALBERIOButton2.Text, view.VALBERIOButton3.Text });
                Assert.Equal("Item", qb.Logic.LastFocusedFieldInfo.DisplayName);
                var box = view.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<VALBERIO.DashUI.TextBoxPlus>()).Single();
                // OnKeyPress is protected, hence the reflection. The field's upper character case
                // turns 'a' into "A".
                typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(box, new object[] { new KeyPressEventArgs('a') });
                Assert.Equal("A", box.Text);

                launcher.Leave();
                // Leaving the app disposes its view.
                Assert.True(view.IsDisposed);
            }
        }
    }

    /// <summary>Runs QuickBooks jobs in the program's domain; closes the message boxes they show and keeps their texts.</summary>
    public class QBJobs : MarshalByRefObject
    {
        /// <summary>
        /// A null lease keeps this remote object alive for as long as the other domain holds the
        /// proxy.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }
        // Closes the boxes the jobs show, while this object lives.
        readonly BoxPresser _boxes = new BoxPresser();

        /// <summary>Attaches PO apps to company files a, a and b: their IDs and the first one's flags.</summary>
        public string Import(string a, string b)
        {
            QBAppInfo[] apps = Enumerable.Range(0, 3).Select(i => new QBAppInfo { QBType = QBAppType.PO }).ToArray();
            using (QB qb = new QB())
            {
                qb.ImportNew(apps[0], a);
                qb.ImportNew(apps[1], a);
                qb.ImportNew(apps[2], b);
                // An empty path is refused. The returned IDs show that apps[0] keeps the company
                // from its earlier import.
                Assert.Throws<QBResponseException>(() => qb.ImportNew(apps[0], ""));
            }
            // The result is the three company IDs and then the first app's flags, separated by
            // spaces.
            return string.Join(" ", apps.Select(x => x.QBCo.ID)) + " " + apps[0].QBCo.Flags;
        }

        /// <summary>Merges a device file with a row, one without rows and a missing one into company co for an
        /// inventory-adjust app (co has no items: with items, QBMasterDb.Init stops on the hidden key column h.k(4432)).</summary>
        public string Merge(string co, string dir)
        {
            QBAppInfo app = new QBAppInfo { QBType = QBAppType.InvAdj };
            app.QBCo = new QBCompanyEx(app) { CompanyFile = co, ID = 7 };
            // This makes one file with a row and one with the table but no rows; "Gone" is never
            // created. The middle part of each name is the account and table name.
            foreach (string rows in new[] { "INSERT INTO Shrink VALUES ('Bolt','-2');", "" })
                using (var c = new SQLiteConnection("Data Source=" + Path.Combine(dir, (rows == "" ? "Empty" : "Scan") + ".Shrink.db")))
                {
                    c.Open();
                    // The columns carry the same names as the table DoInventoryAdjust takes:
                    // ItemRef and QtyDifference.
                    using (var cmd = c.CreateCommand()) { cmd.CommandText = "CREATE TABLE Shrink (ItemRef TEXT, QtyDifference TEXT);" + rows; cmd.ExecuteNonQuery(); }
                }
            var results = new List<string>();
            using (QB qb = new QB())
            {
                foreach (string name in new[] { "Scan.Shrink.db", "Empty.Shrink.db", "Gone.Shrink.db" })
                {
                    var file = new NetDCDataFile(name) { App = app };
                    string msg = null;
                    SvrTaskResult r = qb.Merge(dir, file, ref msg);
                    // Each result is the failure message, or NO_DATA_ROWS with the file's flag, or
                    // the result's name.
                    results.Add((r == SvrTaskResult.FAILED ? "FAILED " + msg : r == SvrTaskResult.NO_DATA_ROWS ? "NO_DATA_ROWS " + file.NoDataRows : r.ToString()));
                }
            }
            // This drops pooled SQLite connections that could hold the .db files open and stop the
            // test folder from being deleted.
            SQLiteConnection.ClearAllPools();
            return string.Join(" | ", results);
        }
    }
}
