/*
 * Tests the menu jobs that the dongle unlocks by driving the shared running main form. Each test
 * calls Dongle first, which stops the key poll timer and writes the user level and SW key flag
 * straight onto the main form. It then calls a hidden menu handler and checks the form's flags,
 * the open tables, or the traffic the connected device logged. A KeyTests instance lends its
 * helpers, and its Dispose, run before this class's own, puts back what the key jobs change. Tests
 * in the "App" collection share one application, so xUnit never runs them in parallel.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    /// <summary>
    /// The jobs the HASP dongle opens. The stand-in refuses every key, so each test grants what a
    /// dongle would (user level, SW key feature) and calls the hidden menu's handler.
    /// </summary>
    [Collection("App")]
    public class DongleTests : IDisposable
    {
        readonly App app;
        // Its Dispose puts back what the key jobs change (connection, loaded file, rights, history).
        readonly KeyTests keys;
        /// <summary>
        /// xUnit builds a new instance for every test, so these two settings are read before each
        /// test changes them, and Dispose writes them back.
        /// </summary>
        readonly object lastDevice = App.Setting("BT_last_device"), lastProtocol = App.Setting("last_protocol");

        /// <summary>
        /// KeyTests snapshots the SW key history in its field initializer, so building it here
        /// captures the history before the test runs.
        /// </summary>
        public DongleTests(App app) { this.app = app; keys = new KeyTests(app); }

        /// <summary>
        /// Looks up the main form's private timer by name on every use; while it is stopped,
        /// nothing overwrites the level that Dongle grants.
        /// </summary>
        static System.Timers.Timer Poll { get { return KeyTests.M<System.Timers.Timer>("TimerCheckKey"); } }

        public void Dispose()
        {
            // Runs first, so tables are closed, the unit is disconnected and the key state is
            // reloaded before the poll starts again and can re-read the dongle.
            keys.Dispose();
            Poll.Start();
            App.Setting("BT_last_device", lastDevice);
            App.Setting("last_protocol", lastProtocol);
            // Restoring the values only changes memory; Save persists them so the next start sees
            // the original device and protocol.
            App.Call(App.Settings, "Save");
        }

        /// <summary>What the dongle grants; its 5-second poll is held so the grant stays.</summary>
        void Dongle(int user, bool swKey = false)
        {
            Poll.Stop();
            // A poll already running may still clear the level.
            System.Threading.Thread.Sleep(500);
            // Runs on the UI thread after the wait, so a tick that began before Stop has finished
            // and cannot overwrite these two fields.
            app.Ui(() => { App.Main.user = user; App.Main.SWkey_EN = swKey; });
        }

        /// <summary>
        /// The name is completed to the handler, e.g. "rawData" calls
        /// rawDataToolStripMenuItem_Click.
        /// </summary>
        void Click(string item) { app.Click(item + "ToolStripMenuItem_Click"); }
        /// <summary>
        /// A menu item counts as ticked when it carries an image, not by its Checked property.
        /// </summary>
        static bool Checked(string item) { return KeyTests.M<ToolStripMenuItem>(item + "ToolStripMenuItem").Image != null; }
        static Form_Table Table(App app, string name) { return (Form_Table)app.Window(name); }

        [Fact]
        public void RawDataShowsColumn4InEveryOpenTableAndOffHidesIt()
        {
            app.LoadPar(App.Par);
            Assert.Equal("Parameters loaded successfully!", app.Answer());
            app.View("xMereni");
            // Two tables are open, so the check covers every open table and not just one.
            app.View("xNastaveni");
            app.View("aGraf");
            Dongle(3);
            // The first click turns raw data on and the second turns it off, so the test ends in
            // the state it started in.
            foreach (bool on in new[] { true, false })
            {
                Click("rawData");
                app.Ui(() =>
                {
                    Assert.Equal(on, App.Main.rawData);
                    Assert.Equal(on, Checked("rawData"));
                    // Column 4 is the column that raw data mode shows and hides.
                    Assert.Equal(on, Table(app, "xMereni").dataGridView1.Columns[4].Visible);
                    Assert.Equal(on, Table(app, "xNastaveni").dataGridView1.Columns[4].Visible);
                });
            }
        }

        [Fact]
        public void TerminalShowsFramesSaveAndClearWorkAndTimeMeasuringSwitchesItOff()
        {
            // Clears any loaded file and attaches the unit before the level is granted.
            keys.Connect();
            Dongle(3);
            TextBox box = KeyTests.M<TextBox>("textBox_receiveTime");
            // Returns null while the box is hidden, which lets the last assert prove that the
            // terminal closed.
            Func<string> shown = () => app.Ui(() => box.Visible ? box.Text : null);
            // A frame already on its way may still land; what follows a clear shows the mode.
            Func<string> fresh = () =>
            {
                System.Threading.Thread.Sleep(100);
                app.Ui(() => { App.Call(App.Main, "clearToolStripMenuItem_Click", null, EventArgs.Empty); Assert.Equal("", box.Text); });
                System.Threading.Thread.Sleep(500);
                return shown();
            };
            // Matches the time-measuring format of two numbers, each followed by "; ", e.g. "12;
            // 34; ".
            Func<string, bool> times = text => System.Text.RegularExpressions.Regex.IsMatch(text, @"\d+; \d+; ");
            try
            {
                Click("enable");
                // Waits until at least one sent frame and one received frame are shown.
                App.Until(() => shown().Contains("[TX] ") && shown().Contains("[RX] "));
                Assert.Matches(@"\[TX\] \d\d:\d\d:\d\d:\d{3}: \u001b6", shown());
                Click("saveData");
                // The first click turns saving off, so after a clear no new frames should appear.
                Assert.False(Checked("saveData"));
                Assert.DoesNotContain("X] ", fresh());
                Click("saveData");
                App.Until(() => shown().Contains("[RX] "));

                Click("measureTime");
                // Measuring time and the plain terminal are exclusive: ticking one unticks the
                // other.
                app.Ui(() => Assert.True(Checked("measureTime") && !Checked("enable")));
                App.Until(() => times(shown()));
                string text = fresh();
                // The text is passed as the assert message so that a failure shows what was
                // displayed.
                Assert.True(times(text) && !text.Contains("X] "), text);

                Click("enable");
                app.Ui(() => Assert.True(Checked("enable") && !Checked("measureTime")));
                text = fresh();
                Assert.True(text.Contains("[RX] ") && !times(text), text);
            }
            finally
            {
                // Unticks whichever mode is still on, even after a failed assert, so the terminal
                // is closed for the next test.
                if (Checked("enable")) Click("enable");
                if (Checked("measureTime")) Click("measureTime");
            }
            Assert.Null(shown());
        }

        [Fact]
        public void RepeatMessagesOffSetsTheMissedAnswerLimitTo0AndOnBackTo10()
        {
            Dongle(3);
            // The limit starts at 10, so the first click switches it off and the second one
            // restores the start state.
            Click("repeatMessages");
            Assert.Equal(0, KeyTests.M<int>("timeoutMessagesCount"));
            Assert.False(Checked("repeatMessages"));
            Click("repeatMessages");
            Assert.Equal(10, KeyTests.M<int>("timeoutMessagesCount"));
            Assert.True(Checked("repeatMessages"));
        }

        [Fact]
        public void SetSWKeyShowsTheLevelsLettersAndSaveWritesAKeyThatLoadsForThisUnit()
        {
            // TORDAREX has the customer's .par open with a table.
            app.LoadPar(keys.CustomerPar());
            Assert.Equal("Parameters loaded successfully!", app.Answer());
            app.View("xNastaveni");
            Dongle(3, true);
            Form_SWkeyLevel level = KeyTests.M<Form_SWkeyLevel>("SWkeyLevelDialog");
            // The level dialog is modal and blocks the UI thread, so the click is queued and the
            // test waits for the dialog to appear.
            app.ClickLater("setSWKeyToolStripMenuItem_Click");
            App.Until(() => app.Ui(() => level.Visible));
            // Index 1 selects level 1, which the assert on SWkeyLevel checks below.
            app.Ui(() => { ((ComboBox)App.Get(level, "comboBox_level")).SelectedIndex = 1; ((Button)App.Get(level, "button_OK")).PerformClick(); });
            App.Until(() => app.Ui(() => App.Main.setSWkeyEN));
            Form_Table table = Table(app, "xNastaveni");
            app.Ui(() =>
            {
                Assert.True(App.Main.levelDialogResultOK && Checked("setSWKey"));
                Assert.Equal(1, App.Main.SWkeyLevel);
                // Column 5 holds the per-row SW key choice, shown only while set mode is on.
                Assert.True(table.dataGridView1.Columns[5].Visible);
                // Row 4 is "VEEE0E": level 1 may edit it.
                Assert.Equal("Editable", table.ComboBoxCell_SWkey[4].Value);
                Assert.Equal("Editable", table.ComboBoxCell_SWkey[0].Value);
                // The key takes this row away.
                table.ComboBoxCell_SWkey[4].Value = "Invisible";
            });

            // A unique name, deleted in the finally block after the key is loaded.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".swk");
            Form_SWkey save = KeyTests.M<Form_SWkey>("SWkey_dialog");
            app.ClickLater("saveSWKeyToolStripMenuItem_Click");
            App.Until(() => app.Ui(() => save.Visible));
            app.Ui(() => ((DateTimePicker)App.Get(save, "dateTimePicker_validity")).Value = DateTime.Today.AddDays(10));
            // The save button opens a file dialog that blocks, so the click is queued and
            // FileDialog answers it with the path.
            App.Main.BeginInvoke(new Action(() => ((Button)App.Get(save, "button_save")).PerformClick()));
            app.FileDialog(path);
            // A finished save leaves set mode: the dialog is hidden and setSWkeyEN is cleared.
            App.Until(() => app.Ui(() => !save.Visible && !App.Main.setSWkeyEN));
            app.Ui(() => Assert.False(table.dataGridView1.Columns[5].Visible || Checked("setSWKey")));
            Assert.True(File.Exists(path));

            // The customer, without a dongle, loads the key for the connected unit.
            app.Ui(() => App.Main.nacti_HW_klic(true));
            keys.Connect();
            try
            {
                // An empty list means the load showed no message box, i.e. the key was accepted.
                Assert.Empty(keys.LoadKey(path));
            }
            finally { File.Delete(path); }
            app.Ui(() =>
            {
                // Level 5 is what a loaded SW key sets, as in the key loading test.
                Assert.Equal(5, App.Main.user);
                // Row 4 was "VEEE0E"; the row marked Invisible now ends in N, while row 0, left
                // Editable, keeps its letters.
                Assert.Equal("VEEE0N", KeyTests.Rights("xNastaveni", 4));
                Assert.Equal("EEEE0E", KeyTests.Rights("xNastaveni", 0));
                Assert.Equal("NNNN1N", KeyTests.Rights("xMereni", 6));
            });
        }

        [Fact]
        public void DeleteSWKeyHistoryEmptiesTheStoredHistory()
        {
            Dongle(3);
            // One record in the history's "stamp;day" form, so there is something to delete.
            App.Setting("usedSWkey", new StringCollection { "20261214093000;20261214" });
            app.ClickLater("deleteSWKeyHistoryToolStripMenuItem_Click");
            Assert.Equal("Completed", app.Answer());
            // Reloading reads the stored settings, so the check covers what the handler saved and
            // not only what it holds in memory.
            App.Call(App.Settings, "Reload");
            Assert.Empty((StringCollection)App.Setting("usedSWkey"));
        }

        [Fact]
        public void ControlUnitReplacementAtLevel1UploadsTheWiderParameterSet()
        {
            app.LoadPar(App.Par);
            Assert.Equal("Parameters loaded successfully!", app.Answer());
            // Connecting reads the dongle again, so the level is granted once connected.
            keys.device = DeviceTests.Connect(app);
            Dongle(1);
            app.ClickLater("controlUnitExchangeToolStripMenuItem_Click");
            // The upload takes a while, so the message box wait is raised to 20000.
            Assert.Equal("Successful write of parameters!", app.Answer(DialogResult.OK, 20000));
            // The device records requests on its own thread, so the log is read under its lock; a
            // line matches when it starts with the request.
            Func<string, bool> sent = request => { lock (keys.device.Log) return keys.device.Log.Any(line => line.StartsWith(request)); };
            // Each wait only checks that such a request was sent, so the order of the four
            // requests is not asserted.
            App.Until(() => sent("6C000201"));
            // Transfer bit 1: the setpoint; bit 2 (unit exchange only): row "VEEE0E", which level 1 may edit.
            App.Until(() => sent("640006010FA0"));
            App.Until(() => sent("6400060407D0"));
            App.Until(() => sent("6C000200"));
        }
    }
}
