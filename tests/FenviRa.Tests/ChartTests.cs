using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace FenviRa.Tests
{
    /// <summary>The chart window (View → aGraf) with the unit connected.</summary>
    [Collection("App")]
    public class ChartTests : IDisposable
    {
        readonly App app;
        readonly Device device;
        readonly Form_graf graf;
        readonly Chart chart;
        /// <summary>
        /// A temporary file per test instance, used by the save and load tests and deleted in
        /// Dispose.
        /// </summary>
        readonly string path = Path.GetTempFileName();
        /// <summary>
        /// Captured before any test changes the stored layout, so that Dispose can write it back.
        /// </summary>
        readonly object windows = App.Setting("Windows");

        public ChartTests(App app)
        {
            this.app = app;
            device = DeviceTests.Connect(app);
            app.View("aGraf");
            graf = (Form_graf)app.Window("aGraf");
            chart = (Chart)App.Get(graf, "chart");
        }

        public void Dispose()
        {
            app.View("aGraf");
            // The finally block disposes the device even if the disconnect click throws.
            try { app.Ui(() => App.Call(DeviceTests.Bt, "button_connectBT_Click", null, EventArgs.Empty)); }
            finally { device.Dispose(); }
            // Waits until the status reads Offline and neither keyPressed nor connected is still
            // set, so that the next test starts disconnected.
            App.Until(() => DeviceTests.Text("toolStripStatusLabelConnection") == "Offline" && !app.Ui(() => DeviceTests.Field<bool>("keyPressed") || DeviceTests.Field<bool>("connected")));
            App.Setting("BT_last_device", "");
            App.Setting("last_protocol", 0);
            App.Setting("Windows", windows);
            File.Delete(path);
        }

        ToolStripItem Item(string menu, int index)
        {
            return ((ToolStripMenuItem)App.Get(graf, menu)).DropDownItems[index];
        }

        void Choose(string menu, int index)
        {
            // Only the Y menu name selects the Y handler; any other name goes to the X handler.
            string handler = menu == "osaYToolStripMenuItem" ? "MenuItemsOsaY_Click" : "MenuItemsOsaX_Click";
            app.Ui(() => App.Call(graf, handler, Item(menu, index), EventArgs.Empty));
        }

        /// <summary>The points of a series as "x;y".</summary>
        string[] Points(int series)
        {
            // With "0.##", 50 prints as "50" and 12.34 as "12.34", so the points compare as short
            // text.
            return app.Ui(() => chart.Series[series].Points.Select(p => p.XValue.ToString("0.##") + ";" + p.YValues[0].ToString("0.##")).ToArray());
        }

        [Fact]
        public void DrawsALinePerChosenYItemAgainstTheChosenXItem()
        {
            // At first: the last item for either axis, frequency against frequency.
            App.Until(() => Points(0).Length > 0);
            Assert.Equal("50;50", Points(0)[0]);
            Assert.Equal("Frequency [Hz]", app.Ui(() => chart.Series[0].LegendText));
            Assert.Equal("Frequency [Hz]", app.Ui(() => chart.ChartAreas[0].AxisX.Title));

            Choose("osaXToolStripMenuItem", 1);
            Choose("osaYToolStripMenuItem", 1);
            Assert.Equal("Generator voltage [V]", app.Ui(() => chart.ChartAreas[0].AxisX.Title));
            // Names starting with F are skipped, which leaves out file series such as "F2".
            Assert.Equal(new[] { "Frequency [Hz]", "Excitation current [A]" },
                app.Ui(() => chart.Series.Where(s => !s.Name.StartsWith("F")).Select(s => s.LegendText).ToArray()));
            App.Until(() => Points(2).Contains("370;12.34"));
            // The unit's voltage moves and the lines follow it.
            app.Ui(() => App.Main.SendData_write("62", "01", "0E10", false));
            App.Until(() => Points(2).Contains("360;12.34") && Points(0).Contains("360;50"));

            // Choosing the same Y item a second time removes its line, leaving series "2" and its
            // file series "F2".
            Choose("osaYToolStripMenuItem", 1);
            Assert.Equal(new[] { "2", "F2" }, app.Ui(() => chart.Series.Select(s => s.Name).ToArray()));

            app.Ui(() =>
            {
                App.Call(graf, "resetToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.All(chart.Series, s => Assert.Empty(s.Points));
            });
        }

        [Fact]
        public void MovingIntoTabsAndBackKeepsOneLineAndItsPoints()
        {
            // With a stored layout, Tab control off takes the windows out of their tabs again.
            App.Setting("Windows", new System.Collections.Specialized.StringCollection());
            App.Until(() => Points(0).Length > 2);
            int drawn = Points(0).Length;
            // Four toggles: an even step puts the window into a tab without a border, an odd step
            // takes it out again, so it ends as it began.
            for (int i = 0; i < 4; i++)
            {
                app.Click("tabControlToolStripMenuItem_Click");
                Assert.Equal(i % 2 == 0 ? FormBorderStyle.None : FormBorderStyle.Sizable, app.Ui(() => graf.FormBorderStyle));
            }
            Assert.Equal(new[] { "2", "F2" }, app.Ui(() => chart.Series.Select(s => s.Name).ToArray()));
            // At least as many points as before, because more may arrive while the toggles run.
            Assert.True(Points(0).Length >= drawn);
        }

        [Fact]
        public void SavedGrpLoadsBackAsTheFileSeries()
        {
            App.Until(() => Points(0).Length > 2);
            app.Ui(() =>
            {
                SaveFileDialog save = (SaveFileDialog)App.Get(graf, "saveFileDialog");
                save.FileName = path;
                App.Call(graf, "saveFileDialog_FileOk", save, new System.ComponentModel.CancelEventArgs());
            });
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(new[] { "[Sys]", "typ=220101", "[Data]" }, lines.Take(3));
            Assert.True(lines.Length > 5);
            // Time, then every item: voltage, current, frequency.
            Assert.Equal("370;12.34;50;", lines[4].Substring(lines[4].IndexOf(';') + 1));

            app.Ui(() =>
            {
                App.Call(graf, "resetToolStripMenuItem_Click", null, EventArgs.Empty);
                OpenFileDialog open = (OpenFileDialog)App.Get(graf, "openFileDialog");
                open.FileName = path;
                App.Call(graf, "openFileDialog_FileOk", open, new System.ComponentModel.CancelEventArgs());
                Assert.True(chart.Series[1].IsVisibleInLegend);
                Assert.Equal("Frequency [Hz] (File)", chart.Series[1].LegendText);
            });
            // Every recorded point, the last one too.
            App.Until(() => Points(1).Length == lines.Length - 3);
            Assert.All(Points(1), p => Assert.Equal("50;50", p));

            // A shorter recording loaded next takes the place of the first.
            File.WriteAllLines(path, new[] { "[Sys]", "typ=220101", "[Data]", "0;360;12;49;", "100;360;12;49;" });
            app.Ui(() =>
            {
                OpenFileDialog open = (OpenFileDialog)App.Get(graf, "openFileDialog");
                App.Call(graf, "openFileDialog_FileOk", open, new System.ComponentModel.CancelEventArgs());
            });
            App.Until(() => Points(1).SequenceEqual(new[] { "49;49", "49;49" }));
        }

        [Fact]
        public void GrpOfAnotherDatabaseVersionIsRefused()
        {
            // The type line differs from the 220101 that the saved file carries.
            File.WriteAllLines(path, new[] { "[Sys]", "typ=221101", "[Data]", "0;370;12.34;50;", "100;370;12.34;50;" });
            app.Ui(() =>
            {
                OpenFileDialog open = (OpenFileDialog)App.Get(graf, "openFileDialog");
                open.FileName = path;
                App.Call(graf, "openFileDialog_FileOk", open, new System.ComponentModel.CancelEventArgs());
            });
            Assert.Equal("The database version of the loaded file does not match!", app.Answer());
            Assert.False((bool)App.Get(graf, "fileLoaded"));
            Assert.False(app.Ui(() => chart.Series[1].IsVisibleInLegend));
            // The pause gives any load time to add points before the file series is checked as
            // empty.
            System.Threading.Thread.Sleep(500);
            Assert.Empty(Points(1));
        }
    }
}
