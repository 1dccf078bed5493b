/*
 * Drives the main window of the program, mostly through App's reflection helpers, to test offline
 * work with parameter files and their databases: loading, table and chart windows, window
 * arrangement, tab mode, the stored layout, offline edits, database import and font sizes. Most
 * tests load a known .par first, then act through menu handlers or App.View and check windows and
 * fields on the UI thread with app.Ui. The App collection fixture is shared by every test, so
 * Reset, called from Dispose, closes all windows, clears the offline data and writes back the
 * settings read when the instance was built. Temporary files gathered in temp are deleted after
 * that.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    /// <summary>
    /// The offline database jobs: loading a .par with its database, the table and chart windows,
    /// the Window menu, offline editing and saving, importing a database and the font sizes.
    /// </summary>
    [Collection("App")]
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// The shared fixture from the App collection, through which UI work is marshalled.
        /// </summary>
        readonly App app;
        /// <summary>
        /// Read when the instance is built, which xUnit does for each test, so Reset writes back
        /// exactly what was there before the test ran.
        /// </summary>
        readonly object windows = App.Setting("Windows"), confirm = App.Setting("ConfirmChange"), font = App.Setting("Font"),
            device = App.Setting("BT_last_device"), protocol = App.Setting("last_protocol");
        /// <summary>
        /// Paths of temporary files made by Par or by a test; Dispose deletes each one after Reset
        /// has run.
        /// </summary>
        readonly List<string> temp = new List<string>();

        public DatabaseTests(App app) { this.app = app; }

        /// <summary>
        /// State is put back before the files go, so every test ends with no window open and
        /// nothing loaded.
        /// </summary>
        public void Dispose() { Reset(app); foreach (string file in temp) File.Delete(file); }

        /// <summary>Closes every window and puts back what the tests change, as the program starts.</summary>
        internal void Reset(App app)
        {
            // Window and field changes run on the UI thread; the settings below are then written
            // from the test thread.
            app.Ui(() =>
            {
                // Form_table has null slots for windows that are not open; ToArray takes a
                // snapshot before any form is closed.
                foreach (Form form in Field<Form[]>("Form_table").Where(f => f != null).ToArray()) form.Close();
                // Removes pages that tab mode may have left in the container.
                Field<TabControl>("tabControl_Containter").TabPages.Clear();
                // Turns off every window arrangement mode and the save lock.
                foreach (string mode in new[] { "CascadeEN", "HorizontalEN", "VerticalEN", "SaveLockEN" }) App.Set(App.Main, mode, false);
                // Drops the offline-loaded parameters and the unit number, so no .par counts as
                // loaded.
                App.Set(App.Main, "loadData", null);
                App.Set(App.Main, "load_CU_number", "");
            });
            // Set to false rather than restored, since the program starts with tab mode off.
            App.Setting("TabControlEN", false);
            App.Setting("Windows", windows);
            App.Setting("ConfirmChange", confirm);
            App.Setting("Font", font);
            App.Setting("BT_last_device", device);
            App.Setting("last_protocol", protocol);
            // Persists the restored values, so a later Reload reads them and not a test's values.
            App.Call(App.Settings, "Save");
        }

        /// <summary>
        /// Reads a private member of the main window by name and casts it; a wrong type argument
        /// throws InvalidCastException.
        /// </summary>
        internal static T Field<T>(string name) { return (T)App.Get(App.Main, name); }
        /// <summary>
        /// The cast throws if the named window is a chart and not a table; when no such window is
        /// open, null is returned.
        /// </summary>
        internal static Form_Table Table(App app, string name) { return (Form_Table)app.Window(name); }
        /// <summary>
        /// Column 1 holds the value; FormattedValue gives the text with the grid's display
        /// formatting applied.
        /// </summary>
        internal static string Shown(Form_Table table, int row) { return Convert.ToString(table.dataGridView1[1, row].FormattedValue); }
        /// <summary>
        /// Snapshot, taken on the UI thread, of the windows that are open now.
        /// </summary>
        Form[] Open() { return app.Ui(() => Field<Form[]>("Form_table").Where(f => f != null).ToArray()); }

        /// <summary>A copy of the sample .par with some text replaced.</summary>
        string Par(params string[] replace)
        {
            // Arguments come in pairs: the text to find at an even index and its replacement just
            // after it; an odd count throws on the last pair.
            string text = File.ReadAllText(App.Par);
            for (int i = 0; i < replace.Length; i += 2) text = text.Replace(replace[i], replace[i + 1]);
            // GetTempFileName creates the file; its path goes into temp so Dispose removes it.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            temp.Add(path);
            return path;
        }

        /// <summary>Loads a .par as File → Load parameters does; returns the boxes it shows.</summary>
        internal static List<string> Load(App app, string path)
        {
            app.LoadPar(path);
            // Collects the message boxes that come within 1500 ms of the load; the tests compare
            // this list.
            return app.AnswerAll(1500);
        }

        [Fact]
        public void LoadParametersShowsTheVersionAndListsTheTables()
        {
            // The sample .par loads with exactly one box and no warning.
            Assert.Equal(new[] { "Parameters loaded successfully!" }, Load(app, App.Par));
            app.Ui(() =>
            {
                // The status bar shows the typ value from the file's header.
                Assert.Equal("220101", ((ToolStripItem)App.Get(App.Main, "toolStripStatusLabelDatabaseVersion")).Text);
                ToolStripMenuItem view = Field<ToolStripMenuItem>("viewToolStripMenuItem");
                // The View menu holds one entry per table of the database, in this order.
                Assert.Equal(new[] { "aGraf", "xMereni", "xNastaveni", "xZarizeni" }, view.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            });
        }

        [Fact]
        public void WrongChecksumWarnsUnknownVersionAndMissingSectionsAreRefused()
        {
            // An altered crc line warns but the load still finishes, so there are two boxes; they
            // are sorted because their order is not fixed.
            List<string> texts = Load(app, Par("crc=177C", "crc=1234"));
            Assert.Equal(new[] { "Invalid checksum value!\nParameters may be corrupted.", "Parameters loaded successfully!" }, texts.OrderBy(t => t, StringComparer.Ordinal));

            string header = string.Join(Environment.NewLine, File.ReadLines(App.Par).Take(5));
            // Replacing the whole text with its first five lines leaves only the header, and the
            // load is refused with a single box.
            Assert.Equal(new[] { "The file is corrupted!" }, Load(app, Par(File.ReadAllText(App.Par), header)));

            // "Database not found!" comes when no database is loaded yet, as after the start.
            List<DataTable> dbs = Field<List<DataTable>>("DBs");
            // The snapshot lets finally put the databases back, because later tests need them
            // loaded.
            DataTable[] loaded = app.Ui(() => dbs.ToArray());
            try
            {
                app.Ui(() => dbs.Clear());
                // With no database loaded and an unknown typ, only the not-found box appears.
                Assert.Equal(new[] { "Database not found!" }, Load(app, Par("typ=220101", "typ=990101")));
            }
            finally { app.Ui(() => dbs.AddRange(loaded)); }
        }

        [Fact]
        public void ViewOpensTheTableWithTheFileValuesAndAgainClosesIt()
        {
            Load(app, App.Par);
            // View toggles a window: the first call opens it and the second closes it.
            app.View("xNastaveni");
            app.Ui(() =>
            {
                Form_Table table = Table(app, "xNastaveni");
                // The first six rows show the file's values with their display formats.
                Assert.Equal(new[] { "400.0", "Current", "True", "False", "20.00", "10" }, Enumerable.Range(0, 6).Select(r => Shown(table, r)));
                // Column 2 holds the unit.
                Assert.Equal("V", table.dataGridView1[2, 0].Value);
            });
            app.View("xNastaveni");
            Assert.Null(app.Window("xNastaveni"));

            app.View("aGraf");
            // aGraf opens a chart window, not a table.
            Assert.IsType<Form_graf>(app.Window("aGraf"));

            // A row without a read command may leave its timeouts empty.
            DataTable db = Field<List<DataTable>>("DBs")[Array.IndexOf(Field<string[]>("databases_"), "xNastaveni")];
            // Row 6 is saved so that finally can restore it, since DBs is shared with later tests.
            object[] row = app.Ui(() => db.Rows[6].ItemArray);
            // The read command becomes an empty string and columns 4 and 6 become DBNull; the
            // window must still open and show row 0.
            app.Ui(() => { db.Rows[6][3] = ""; db.Rows[6][4] = DBNull.Value; db.Rows[6][6] = DBNull.Value; });
            try
            {
                app.View("xNastaveni");
                app.Ui(() => Assert.Equal("400.0", Shown(Table(app, "xNastaveni"), 0)));
            }
            finally { app.Ui(() => db.Rows[6].ItemArray = row); }
        }

        /// <summary>Runs a Window menu item and returns where each open window now sits.</summary>
        Point[] Arrange(string handler)
        {
            // Runs the handler, then reads every open window's location on the UI thread.
            app.Click(handler);
            return app.Ui(() => Open().Select(f => f.Location).ToArray());
        }

        [Fact]
        public void WindowMenuOpensArrangesMinimizesSizesColumnsAndClosesAll()
        {
            Load(app, App.Par);
            // Open all returns at once; its windows appear later from a worker thread.
            app.Click("openAllToolStripMenuItem_Click");
            // Open all runs on a worker thread, which places each window after showing it.
            Func<Point> last = () => new Point(30 * (Field<int>("activeWindow") + 1), 30 * (Field<int>("activeWindow") + 1));
            // Waits for four visible windows with the last one already moved, so the checks below
            // don't race the worker.
            App.Until(() => Open().Length == 4 && app.Ui(() => Open().All(f => f.Visible) && Open().Last().Location == last()));
            // Opened from a worker thread, the windows still belong to the UI thread.
            app.Ui(() => Assert.All(Open(), f => Assert.False(f.InvokeRequired)));
            // The windows come in the same order as the View menu.
            Assert.Equal(new[] { "aGraf", "xMereni", "xNastaveni", "xZarizeni" }, Open().Select(f => f.Name));

            // Sizes are left out: Mono grows a child window by its frame once its border style is set.
            Size area = app.Ui(() => Field<TabControl>("tabControl_Containter").Size);
            // Cascade steps each window 30 px right and 30 px down, starting at (30, 30).
            Assert.Equal(Enumerable.Range(1, 4).Select(i => new Point(30 * i, 30 * i)), Arrange("cascadeToolStripMenuItem_Click"));
            // Each keeps its title bar above its client area.
            app.Ui(() => Assert.All(Open(), f => Assert.InRange(f.PointToScreen(Point.Empty).Y - f.Parent.PointToScreen(f.Location).Y, 18, 40)));
            int w = area.Width / 2, h = area.Height / 2;
            // Horizontal tiling makes a 2 by 2 grid of half-size cells; an 800 by 600 area puts
            // windows at (0,0), (400,0), (0,300) and (400,300).
            Assert.Equal(new[] { new Point(0, 0), new Point(w, 0), new Point(0, h), new Point(w, h) }, Arrange("horizontalyToolStripMenuItem_Click"));
            w = area.Width / 4;
            // Vertical tiling puts all four windows side by side in quarter-width columns at y 0.
            Assert.Equal(Enumerable.Range(0, 4).Select(i => new Point(w * i, 0)), Arrange("tileVerticallyToolStripMenuItem_Click"));

            app.Click("minimizeAllToolStripMenuItem_Click");
            app.Ui(() => Assert.All(Open(), f => Assert.Equal(FormWindowState.Minimized, f.WindowState)));
            // A minimise sends the container to the back; it and its tab strip stay below the mode bar.
            Button mode = Field<Button>("button_mode");
            // The container's top must not lie above the bottom edge of button_mode.
            app.Ui(() => Assert.True(Field<Panel>("panel_Container").PointToScreen(Point.Empty).Y >= mode.PointToScreen(new Point(0, mode.Height)).Y));

            // Column 1 is narrowed to 20 first, so the check below shows that the menu item sets
            // it back to 120.
            app.Ui(() => Table(app, "xMereni").dataGridView1.Columns[1].Width = 20);
            app.Click("arrangeMinimalizedToolStripMenuItem_Click");
            app.Ui(() => Assert.Equal(120, Table(app, "xMereni").dataGridView1.Columns[1].Width));

            app.Click("closeAllToolStripMenuItem_Click");
            // Close all leaves no window in Form_table.
            Assert.Empty(Open());
        }

        [Fact]
        public void TabControlPutsEachWindowInATabWhoseCrossClosesIt()
        {
            Load(app, App.Par);
            TabControl tabs = Field<TabControl>("tabControl_Containter");
            // With no tab a click on the empty tab control does nothing.
            app.Ui(() => App.Call(App.Main, "tabControl_Containter_MouseClick", tabs, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
            app.View("xMereni");
            app.View("xNastaveni");
            // Turning on tab mode moves each open window into a page titled with its name.
            app.Click("tabControlToolStripMenuItem_Click");
            Assert.Equal(new[] { "xMereni", "xNastaveni" }, app.Ui(() => tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()));
            app.Ui(() =>
            {
                // Inside a tab, the windows have no border.
                Assert.All(Open(), f => Assert.Equal(FormBorderStyle.None, f.FormBorderStyle));
                tabs.SelectedIndex = 1;
            });
            // Shown in its tab, the window keeps its rows.
            app.Ui(() => Assert.Equal(7, Table(app, "xNastaveni").dataGridView1.Rows.Count));

            app.Ui(() =>
            {
                // The cross is the 16 px box 13 px in from the tab's right edge.
                Rectangle tab = tabs.GetTabRect(1);
                // The click has to land inside that box: with tab.Right at 200, the box spans x
                // 187 to 203 and the click falls at x 195.
                Point cross = new Point(tab.Right - 5, tab.Top + 8);
                App.Call(App.Main, "tabControl_Containter_MouseClick", tabs, new MouseEventArgs(MouseButtons.Left, 1, cross.X, cross.Y, 0));
            });
            // Clicking the cross closes the window and removes only its own page.
            Assert.Null(app.Window("xNastaveni"));
            Assert.Equal(new[] { "xMereni" }, app.Ui(() => tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()));
        }

        [Fact]
        public void LayoutIsStoredPerVersionOnlineAndRestoredOnLoad()
        {
            // Clearing the setting first ensures that the single stored entry comes from this
            // test.
            App.Setting("Windows", null);
            // The layout is read after disconnecting; the using block then disposes the Device.
            using (DeviceTests.Connect(app))
            {
                app.View("xNastaveni");
                DeviceTests.Disconnect(app);
            }
            // Single requires exactly one stored layout entry.
            string stored = ((StringCollection)App.Setting("Windows")).Cast<string>().Single();
            // Only the leading fields of the entry are checked.
            Assert.StartsWith("2201;;2;400;500;", stored);
            Rectangle bounds = app.Ui(() => app.Window("xNastaveni").Bounds);
            // Reset closes the window and writes back the Windows setting, so the entry is put
            // back by hand on the next line.
            Reset(app);
            App.Setting("Windows", new StringCollection { stored });

            Load(app, App.Par);
            Assert.Equal(new[] { "xNastaveni" }, Open().Select(f => f.Name));
            // Loading the same version offline reopens the stored window at the same bounds.
            Assert.Equal(bounds, app.Ui(() => app.Window("xNastaveni").Bounds));
        }

        [Fact]
        public void OfflineChangeIsAskedStoredShownBlueAndSaved()
        {
            // With ConfirmChange on, an edit asks before it is applied.
            App.Setting("ConfirmChange", true);
            Load(app, App.Par);
            app.View("xNastaveni");
            // Types 410 into row 0, answers Yes and compares the box's text.
            Assert.Equal("Change value?", CellTests.Type(app, "xNastaveni", 0, 410m, DialogResult.Yes));
            // Offline, the change is kept in loadData; the test waits for that entry to appear.
            App.Until(() => app.Ui(() => Field<string[]>("loadData").Contains("630101001004")));
            // A value changed offline is drawn in DodgerBlue.
            app.Ui(() => Assert.Equal(Color.DodgerBlue, Table(app, "xNastaveni").dataGridView1[1, 0].Style.ForeColor));

            // Saved and loaded through the file dialogs with the window open: each closes it.
            string saved = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".par");
            temp.Add(saved);
            // ClickLater lets the handler run while the test fills in the file dialog.
            app.ClickLater("saveParametresToolStripMenuItem_Click");
            app.FileDialog(saved);
            Assert.Equal("Parameters save successfuly!", app.Answer());
            // Saving closes the open table.
            Assert.Null(app.Window("xNastaveni"));
            // The saved file carries the edited value.
            Assert.Contains("01=01001004", File.ReadAllLines(saved));

            app.View("xNastaveni");
            app.ClickLater("loadParametresToolStripMenuItem_Click");
            app.FileDialog(App.Par);
            Assert.Equal("Parameters loaded successfully!", app.Answer());
            // Loading again also closes the window; reopened, it shows the file's 400.0.
            Assert.Null(app.Window("xNastaveni"));
            app.View("xNastaveni");
            app.Ui(() => Assert.Equal("400.0", Shown(Table(app, "xNastaveni"), 0)));

            // Contains allows for other boxes shown alongside the success box.
            Assert.Contains("Parameters loaded successfully!", Load(app, saved));
            app.View("xNastaveni");
            app.Ui(() => Assert.Equal("410.0", Shown(Table(app, "xNastaveni"), 0)));
        }

        [Fact]
        public void ImportCopiesTheDatabaseAndSucceedsAgainForTheSameFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The source sits in its own temporary folder, and the target is its name inside the
            // program's Databases folder.
            string source = Path.Combine(dir, "9901_Import.mdb"), target = Path.Combine(App.Root, "Databases", "9901_Import.mdb");
            File.Copy(Path.Combine(App.Root, "Databases", "2201_Budic.mdb"), source);
            try
            {
                // Run twice: the second import must succeed even though the target already exists.
                for (int i = 0; i < 2; i++)
                {
                    // Through the file dialog, which gives a path with '/'.
                    app.ClickLater("importDatasemToolStripMenuItem_Click");
                    app.FileDialog(source);
                    Assert.Equal(new[] { "Successful database import!" }, app.AnswerAll(1000));
                    // The imported file must match the source byte for byte.
                    Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(target));
                }
                // The copy in the Databases folder, picked itself, stays.
                app.ClickLater("importDatasemToolStripMenuItem_Click");
                // Picking the copy already in Databases makes source and target the same file; the
                // import must still succeed and keep it.
                app.FileDialog(target);
                Assert.Equal(new[] { "Successful database import!" }, app.AnswerAll(1000));
                Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(target));
            }
            finally
            {
                // Removes the imported database so it does not stay in the program's folder.
                File.Delete(target);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FontSizesResizeTheOpenTables()
        {
            Load(app, App.Par);
            app.View("xNastaveni");
            // Bigger sets the table font to 32.
            app.Click("biggerToolStripMenuItem_Click");
            app.Ui(() =>
            {
                DataGridView grid = Table(app, "xNastaveni").dataGridView1;
                DataGridViewRow row = grid.Rows[0];
                Assert.Equal(32f, row.DefaultCellStyle.Font.Size);
                // A row is 42 px tall at font size 32.
                Assert.Equal(42, row.Height);
                // The header row grows with its captions' font, or they are not drawn.
                Assert.True(grid.ColumnHeadersHeight > grid.ColumnHeadersDefaultCellStyle.Font.Height);
            });
            // The chosen size is stored in the Font setting.
            Assert.Equal(32, App.Setting("Font"));
            app.Click("smallToolStripMenuItem_Click");
            // Small brings row 0 down to 18 px.
            app.Ui(() => Assert.Equal(18, Table(app, "xNastaveni").dataGridView1.Rows[0].Height));
        }
    }
}
