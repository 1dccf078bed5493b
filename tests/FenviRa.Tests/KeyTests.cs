/*
 * Makes SW keys the way the hidden key menu does and loads them the way File → Load SW key does,
 * then checks what the main form grants or refuses. A key is built from a copy of the sample .par
 * that carries this machine's UUID, with optional text swaps that make one check fail on purpose.
 * Loading goes through the file dialog's FileOk handler, and the message boxes it raises are
 * collected as the result. Temp files, the connected device, open tables, loaded data and the
 * stored key history are all put back in Dispose, so other test classes can reuse this cleanup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    /// <summary>
    /// Dialogs and SW keys. A key is made as TORDAREX makes it (a customer's .par loaded, then
    /// saveSWkey, which the dongle-guarded menu calls) and loaded as File → Load SW key does.
    /// </summary>
    [Collection("App")]
    public class KeyTests : IDisposable
    {
        readonly App app;
        /// <summary>
        /// Snapshot taken at construction; null when the setting is absent, so Dispose can write
        /// back null rather than an empty collection.
        /// </summary>
        readonly string[] history = Saved();
        readonly List<string> temp = new List<string>();
        /// <summary>
        /// Set by Connect here or directly by DongleTests; Dispose disconnects it only when it is
        /// set.
        /// </summary>
        internal Device device;

        public KeyTests(App app) { this.app = app; }

        static string[] Saved()
        {
            StringCollection keys = (StringCollection)App.Setting("usedSWkey");
            return keys == null ? null : keys.Cast<string>().ToArray();
        }

        public void Dispose()
        {
            if (device != null) Disconnect(app, device);
            app.Ui(() =>
            {
                // Closes every open table window and skips the empty slots of the array.
                foreach (Form form in M<Form[]>("Form_table").Where(f => f != null).ToArray()) form.Close();
                App.Set(App.Main, "loadData", null);
                App.Set(App.Main, "load_CU_number", "");
                // Reloads the key state after the loaded data is cleared, so the rights go back to
                // those of an unkeyed user.
                App.Main.nacti_HW_klic(true);
                M<ToolStripMenuItem>("sWKeyActiveToolStripMenuItem").Enabled = false;
            });
            StringCollection keys = null;
            // Rebuilds the collection from the snapshot; a null snapshot stays null.
            if (history != null) { keys = new StringCollection(); keys.AddRange(history); }
            App.Setting("usedSWkey", keys);
            App.Call(App.Settings, "Save");
            foreach (string file in temp) File.Delete(file);
        }

        /// <summary>
        /// Reads a private member of the main form by name and casts it; a wrong T throws at the
        /// cast.
        /// </summary>
        internal static T M<T>(string name) { return (T)App.Get(App.Main, name); }
        internal static string Text(string item) { return M<ToolStripItem>(item).Text; }

        internal string Temp(string text = null)
        {
            // The file already exists, empty, so a null text leaves an empty target that a save
            // can write to.
            string path = Path.GetTempFileName();
            if (text != null) File.WriteAllText(path, text);
            temp.Add(path);
            return path;
        }

        /// <summary>The sample .par as this machine would have saved it, with some text replaced.</summary>
        internal string CustomerPar(params string[] replace)
        {
            // The sample's processor ID is replaced with getUUID, so the key's machine check
            // passes on this machine.
            string text = File.ReadAllText(App.Par).Replace("procesorID=00000000000000000000000000000000", "procesorID=" + App.Main.getUUID());
            // Arguments come in old/new pairs, e.g. ("numberCU=0000012345", "numberCU=0000099999")
            // changes the unit number.
            for (int i = 0; i < replace.Length; i += 2) text = text.Replace(replace[i], replace[i + 1]);
            return Temp(text);
        }

        /// <summary>What TORDAREX does behind the dongle check: loads the customer's .par, saves a key.</summary>
        internal string Key(string par, int level, DateTime validity, string database = null)
        {
            app.LoadPar(par);
            Assert.Equal("Parameters loaded successfully!", app.Answer());
            string path = Temp();
            app.Ui(() =>
            {
                // Row 0 of the last table holds in column 5 the database that the key records,
                // e.g. "221101" makes the load name that database.
                DataRow version = M<List<DataTable>>("DBs").Last().Rows[0];
                string own = (string)version[5];
                if (database != null) version[5] = database;
                App.Main.SWkeyLevel = level;
                // Validity is written as yyyyMMdd, e.g. 20261231.
                App.Main.saveSWkey(path, validity.ToString("yyyyMMdd"));
                // Puts the loaded value back, so only the key file carries the changed database.
                version[5] = own;
            });
            return path;
        }

        /// <summary>Back to nothing loaded, as on the customer's machine, then connects the unit.</summary>
        internal void Connect()
        {
            // With nothing loaded, the connected unit's data decides the checks, as on a
            // customer's machine.
            app.Ui(() => { App.Set(App.Main, "loadData", null); App.Set(App.Main, "load_CU_number", ""); });
            device = DeviceTests.Connect(app);
        }

        internal static void Disconnect(App app, Device device)
        {
            // The application lets go of the link first, then the device itself is disposed.
            DeviceTests.Disconnect(app);
            device.Dispose();
        }

        /// <summary>The file dialog's OK as File → Load SW key gets it; returns the boxes shown.</summary>
        internal List<string> LoadKey(string path)
        {
            app.Ui(() =>
            {
                OpenFileDialog dialog = M<OpenFileDialog>("openFileDialog_loadSWkey");
                dialog.FileName = path;
                // Calls the FileOk handler directly, so no dialog is shown.
                App.Call(App.Main, "openFileDialog_loadSWkey_FileOk", dialog, new CancelEventArgs());
            });
            // Collects the texts of the message boxes shown; the list is empty when none appear.
            return app.AnswerAll(700);
        }

        internal static string Rights(string table, int row)
        {
            List<DataTable> dbs = M<List<DataTable>>("DBs");
            // DBs is parallel to the databases_ names; column 2 holds the row's rights letters,
            // e.g. "VEEE0E".
            return (string)dbs[M<string[]>("databases_").ToList().IndexOf(table)].Rows[row][2];
        }

        [Fact]
        public void AboutShowsTheNameAndVersionAndOkClosesIt()
        {
            Form about = M<Form>("form_About");
            app.ClickLater("aboutToolStripMenuItem_Click");
            App.Until(() => app.Ui(() => about.Visible));
            app.Ui(() =>
            {
                Assert.Equal("FenviRa", ((Label)App.Get(about, "label_name")).Text);
                // Accepts e.g. "Version 1.2.3"; a version needs at least two parts.
                Assert.Matches(@"^Version \d+(\.\d+)+$", ((Label)App.Get(about, "label_version")).Text);
                ((Button)App.Get(about, "button_OK")).PerformClick();
            });
            App.Until(() => app.Ui(() => !about.Visible));
        }

        [Fact]
        public void ProgressIsOpenExactlyWhileShownAndClosesWhenTheLinkDrops()
        {
            Connect();
            Form_ProgressBar progress = App.Main.ProgressBarDialog;
            bool shownOpen = false;
            // Records IsOpen at the moment Shown fires, to prove the flag is set before the form
            // is shown.
            app.Ui(() => progress.Shown += (s, e) => shownOpen = progress.IsOpen);
            for (int i = 0; i < 2; i++)
            {
                bool returned = false;
                // ShowDialog blocks the UI thread, so it is queued, and the flag reports when it
                // returns.
                App.Main.BeginInvoke(new Action(() => { progress.ShowDialog(); returned = true; }));
                App.Until(() => app.Ui(() => progress.Visible));
                Assert.True(progress.IsOpen);
                // Form_Close closes it; the second round proves that it can be opened again
                // afterwards.
                app.Ui(() => App.Call(App.Main, "Form_Close", progress));
                App.Until(() => returned);
                app.Ui(() => Assert.False(progress.Visible || progress.IsOpen));
            }
            shownOpen = false;
            // The unit goes silent as the save starts; the save waits for answers that never come.
            App.Main.BeginInvoke(new Action(() =>
            {
                // The device goes away on the UI thread just before the save starts, so no answers
                // arrive.
                device.Dispose();
                SaveFileDialog dialog = M<SaveFileDialog>("saveFileDialog_savePar");
                dialog.FileName = Temp();
                App.Call(App.Main, "saveFileDialog_savePar_FileOk", dialog, new CancelEventArgs());
            }));
            App.Until(() => app.Ui(() => progress.Visible));
            Assert.True(shownOpen);
            // The unanswered save takes time, so the wait is raised to 20000.
            Assert.Equal("Error saving parameters, \ndevice disconnected!", app.Answer(DialogResult.OK, 20000));
            app.Ui(() => Assert.False(progress.Visible || progress.IsOpen));
        }

        [Fact]
        public void MachineIdIsStableAndASavedParCarriesIt()
        {
            string id = App.Main.getUUID();
            // An upper-case GUID form, and the same on every call.
            Assert.Matches("^[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}$", id);
            Assert.Equal(id, App.Main.getUUID());
            app.LoadPar(App.Par);
            Assert.Equal("Parameters loaded successfully!", app.Answer());
            string path = Temp();
            app.Ui(() =>
            {
                SaveFileDialog dialog = M<SaveFileDialog>("saveFileDialog_savePar");
                dialog.FileName = path;
                App.Call(App.Main, "saveFileDialog_savePar_FileOk", dialog, new CancelEventArgs());
            });
            Assert.Equal("Parameters save successfuly!", app.Answer());
            // The first four lines of the saved file: the section, the type, this machine's ID and
            // the unit number.
            Assert.Equal(new[] { "[Sys]", "typ=220101", "procesorID=" + id, "numberCU=0000012345" }, File.ReadLines(path).Take(4));
        }

        [Fact]
        public void KeyLoadsOnlyForThisMachineUnitAndDatabaseBeforeItExpires()
        {
            string good = CustomerPar();
            // Each key differs from the customer's in one point: database, validity of yesterday,
            // machine or unit number.
            string otherDatabase = Key(good, 0, DateTime.Today, "221101");
            string expired = Key(good, 0, DateTime.Today.AddDays(-1));
            // The sample .par keeps its own processor ID, so this key belongs to another machine.
            string otherMachine = Key(App.Par, 0, DateTime.Today);
            string otherUnit = Key(CustomerPar("numberCU=0000012345", "numberCU=0000099999"), 0, DateTime.Today);
            string garbage = Temp("not a key\r\n");

            app.ClickLater("loadSWKeyToolStripMenuItem_Click");
            // Without a unit the menu refuses before any file is chosen.
            Assert.Equal("No device connected!", app.Answer());

            Connect();
            Assert.Equal(new[] { "The SW key is intended for the database: 221101" }, LoadKey(otherDatabase));
            Assert.Equal(new[] { "Wrong device!" }, LoadKey(otherMachine));
            Assert.Equal(new[] { "Wrong control unit!" }, LoadKey(otherUnit));
            Assert.Equal(new[] { "The key has expired!" }, LoadKey(expired));
            Assert.Equal(new[] { "Error loading key!" }, LoadKey(garbage));
            app.Ui(() =>
            {
                // After every refusal, the level, key flag and rights are unchanged.
                Assert.Equal(0, App.Main.user);
                Assert.False(App.Main.SWkeyActive);
                Assert.Equal("VEEE0E", Rights("xNastaveni", 4));
            });
        }

        [Fact]
        public void SavedKeyLoadsOnceSetsItsLettersAndAnOlderCopyIsRefused()
        {
            // Level 0 (User) may only see the row that level 1 may edit.
            string key = Key(CustomerPar(), 0, DateTime.Today.AddDays(30));
            Connect();
            Assert.Empty(LoadKey(key));
            app.Ui(() =>
            {
                Assert.Equal(5, App.Main.user);
                Assert.True(App.Main.SWkeyActive);
                Assert.Equal("SW key", Text("toolStripStatusLabelUser"));
                Assert.Equal("VEEE0V", Rights("xNastaveni", 4));
                Assert.Equal("EEEE0E", Rights("xNastaveni", 0));
            });
            // The history remembers the day the key was last loaded; a copy that says otherwise is not genuine.
            StringCollection used = (StringCollection)App.Setting("usedSWkey");
            string stamp = SWkey_sifra.SWKey_decode(File.ReadLines(key).First(), 0).Split(new[] { "[Head]" }, StringSplitOptions.None)[3];
            // A record reads "stamp;yyyyMMdd"; loading the key stored today's date.
            int record = used.IndexOf(stamp + ";" + DateTime.Today.ToString("yyyyMMdd"));
            Assert.True(record >= 0);
            // Dating the record a day back makes the stored history disagree with the key, so the
            // same file is refused.
            used[record] = stamp + ";" + DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
            Assert.Equal(new[] { "Non-genuine key loaded!" }, LoadKey(key));
        }

        [Fact]
        public void LevelDialogSetsTheLevelOnlyOnOk()
        {
            Form_SWkeyLevel dialog = M<Form_SWkeyLevel>("SWkeyLevelDialog");
            ComboBox level = (ComboBox)App.Get(dialog, "comboBox_level");
            foreach (string button in new[] { "button_OK", "button_Cancel" })
            {
                bool closed = false;
                App.Main.BeginInvoke(new Action(() => { dialog.ShowDialog(); closed = true; }));
                App.Until(() => app.Ui(() => dialog.Visible));
                // Index 2 is picked in both rounds, so only the button decides the result.
                app.Ui(() => { level.SelectedIndex = 2; ((Button)App.Get(dialog, button)).PerformClick(); });
                App.Until(() => closed);
                Assert.Equal(button == "button_OK", App.Main.levelDialogResultOK);
                // Cancel leaves the level at 0; OK sets it to 2.
                Assert.Equal(button == "button_OK" ? 2 : 0, App.Main.SWkeyLevel);
                // Reset so that the Cancel round starts from 0.
                app.Ui(() => App.Main.SWkeyLevel = 0);
            }
        }

        [Theory]
        [InlineData("220101[Head]20261231[Head]20261214[Head]20261214093000[Head]", 0)]
        [InlineData("[Check]3D1219C7-C4C5-404A-AA1F-6D2A48ADFDA4[Check]0000012345[Check]", 1)]
        [InlineData("xNastaveni;VEEEVN", 4)]
        [InlineData("Невидимый;Ž", 17)]
        [InlineData("", 3)]
        public void EncodingIsInvertedByDecodingWithTheSameLineIndex(string line, int index)
        {
            // The index is the line's position in the key file, so the same text is coded
            // differently on each line.
            string coded = SWkey_sifra.SWkey_code(line, index);
            Assert.Equal(line, SWkey_sifra.SWKey_decode(coded, index));
            // The coded text holds no line break, so one line of the key stays one line of the
            // file.
            Assert.DoesNotContain("\n", coded);
            // Decoding with the wrong index must not give the text back; an empty line is exempt
            // because it stays empty.
            if (line != "") Assert.NotEqual(line, SWkey_sifra.SWKey_decode(coded, index + 1));
        }
    }
}
