using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    /// <summary>
    /// The jobs with a unit connected over Bluetooth: the device stand-in answers through the
    /// Bluetooth stand-in, and each test drives Main as a person would.
    /// </summary>
    [Collection("App")]
    public class DeviceTests : IDisposable
    {
        readonly App app;
        readonly object windows = App.Setting("Windows");
        readonly List<string> temp = new List<string>();
        Device device;

        public DeviceTests(App app) { this.app = app; }

        public void Dispose()
        {
            try { if (Text("toolStripStatusLabelConnection") == "Bluetooth") Disconnect(); }
            finally { if (device != null) device.Dispose(); }
            foreach (Form form in app.Ui(() => Field<Form[]>("Form_table").Where(f => f != null).ToArray())) app.Ui(() => form.Close());
            App.Setting("BT_last_device", "");
            App.Setting("last_protocol", 0);
            App.Setting("Windows", windows);
            App.Call(App.Settings, "Save");
            // Nothing stays loaded offline.
            app.Ui(() => { App.Set(App.Main, "loadData", null); App.Set(App.Main, "load_CU_number", ""); });
            foreach (string file in temp) File.Delete(file);
            foreach (string t in app.AnswerAll(1500, DialogResult.No)) Console.WriteLine("DBG LEFT " + t);//DBG
        }

        internal static Form_BluetoothConnection Bt { get { return (Form_BluetoothConnection)App.Get(App.Main, "BluetoothConnection"); } }
        internal static string Text(string item) { return ((ToolStripItem)App.Get(App.Main, item)).Text; }
        internal static T Field<T>(string name) { return (T)App.Get(App.Main, name); }

        /// <summary>A copy of the sample .par with some lines replaced.</summary>
        string Par(params string[] replace)
        {
            string text = File.ReadAllText(App.Par);
            for (int i = 0; i < replace.Length; i += 2) text = text.Replace(replace[i], replace[i + 1]);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            temp.Add(path);
            return path;
        }

        /// <summary>Starts the device, scans, picks it and connects, as the Bluetooth dialog does.</summary>
        internal static Device Connect(App app, string par = null)
        {
            Device device = new Device(par);
            app.Ui(() => App.Call(Bt, "button_scanBT_Click", null, EventArgs.Empty));
            ComboBox list = (ComboBox)App.Get(Bt, "comboBox_BTdevices");
            App.Until(() => app.Ui(() => list.Items.Count) == 1);
            app.Ui(() => { list.SelectedIndex = 0; App.Call(Bt, "button_connectBT_Click", null, EventArgs.Empty); });
            App.Until(() => app.Ui(() => Field<int>("com_status")) == 2, 20000);
            return device;
        }
        void Connect(string par = null) { device = Connect(app, par); }

        void Disconnect()
        {
            app.Ui(() => App.Call(Bt, "button_connectBT_Click", null, EventArgs.Empty));
            App.Until(() => app.Ui(() => Text("toolStripStatusLabelConnection") == "Offline" && !Field<bool>("connected") && !Field<bool>("keyPressed")));
        }

        /// <summary>What a table window shows in its value column.</summary>
        string Shown(string table, int row)
        {
            return app.Ui(() => (string)((Form_Table)app.Window(table)).dataGridView1[1, row].FormattedValue);
        }

        void Later(Action action) { App.Main.BeginInvoke(action); }

        bool Sent(string request) { lock (device.Log) return device.Log.Any(line => line.StartsWith(request)); }

        [Fact]
        public void ScanListsTheDeviceConnectShowsItAndDisconnectGoesOffline()
        {
            device = new Device();
            ComboBox list = (ComboBox)App.Get(Bt, "comboBox_BTdevices");
            TextBox state = (TextBox)App.Get(Bt, "textBox_state");
            app.Ui(() => App.Call(Bt, "button_scanBT_Click", null, EventArgs.Empty));
            App.Until(() => app.Ui(() => list.Items.Count) == 1);
            Assert.Equal(" MAC: 02:00:00:00:00:02 | Name: Exciter", app.Ui(() => list.Items[0]));

            app.Ui(() => { list.SelectedIndex = -1; App.Call(Bt, "button_connectBT_Click", null, EventArgs.Empty); });
            Assert.Equal("Select device!", app.Ui(() => state.Text));

            app.Ui(() => { list.SelectedIndex = 0; App.Call(Bt, "button_connectBT_Click", null, EventArgs.Empty); });
            App.Until(() => app.Ui(() => Field<int>("com_status")) == 2, 20000);
            app.Ui(() =>
            {
                Assert.Equal("Bluetooth", Text("toolStripStatusLabelConnection"));
                Bitmap image = (Bitmap)((ToolStripItem)App.Get(App.Main, "toolStripStatusLabelConnection")).Image;
                Bitmap bt = (Bitmap)typeof(Main).Assembly.GetType("FenviRa.Properties.Resources").GetProperty("BT", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                Assert.Equal(bt.GetPixel(8, 8), image.GetPixel(8, 8));
                Assert.Equal("220101", Text("toolStripStatusLabelDeviceVersion"));
                Assert.Equal("220101", Text("toolStripStatusLabelDatabaseVersion"));
                ToolStripMenuItem view = (ToolStripMenuItem)App.Get(App.Main, "viewToolStripMenuItem");
                Assert.Equal(new[] { "aGraf", "xMereni", "xNastaveni", "xZarizeni" }, view.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal("Connected: Exciter", state.Text);
            });
            Assert.Equal("02:00:00:00:00:02", App.Setting("BT_last_device"));
            Assert.Equal(2, App.Setting("last_protocol"));

            Disconnect();
            Assert.Equal("", Text("toolStripStatusLabelDeviceVersion"));
            Assert.Equal(0, app.Ui(() => ((ToolStripMenuItem)App.Get(App.Main, "viewToolStripMenuItem")).DropDownItems.Count));
        }

        [Fact]
        public void NextStartReconnectsToTheStoredDevice()
        {
            Connect();
            Disconnect();
            // The settings as the next start reads them.
            App.Call(App.Settings, "Reload");
            Assert.Equal("02:00:00:00:00:02", App.Setting("BT_last_device"));
            Assert.Equal("EN", App.Setting("Language"));
            // What Main_Load runs at start.
            app.Ui(() => App.Call(App.Main, "connectLast"));
            App.Until(() => app.Ui(() => Field<int>("com_status")) == 2, 20000);
            Assert.Equal("Bluetooth", Text("toolStripStatusLabelConnection"));
        }

        [Fact]
        public void ScanWithoutADeviceFindsNothingAndEndsAfter8Seconds()
        {
            Environment.SetEnvironmentVariable("BLE_DEVICE", null);
            // A scan of an earlier test may still run its 8 s.
            App.Until(() => !app.Ui(() => ((Timer)App.Get(Bt, "timer_scanTimeout")).Enabled), 9000);
            app.Ui(() => App.Call(Bt, "button_scanBT_Click", null, EventArgs.Empty));
            System.Threading.Thread.Sleep(7000);
            Assert.True(Bt.connecting);
            App.Until(() => !Bt.connecting, 3000);
            Assert.Equal(0, app.Ui(() => ((ComboBox)App.Get(Bt, "comboBox_BTdevices")).Items.Count));
            Assert.Equal("Offline", Text("toolStripStatusLabelConnection"));
        }

        [Fact]
        public void LiveValuesFollowTheDeviceAndTheWarningBitShowsThePanel()
        {
            Connect();
            app.View("xMereni");
            App.Until(() => Shown("xMereni", 0) == "370");
            Assert.Equal("12.34", Shown("xMereni", 1));
            Assert.Equal("50", Shown("xMereni", 2));
            // 6106 = 0001: the warning bit of the state message.
            App.Until(() => app.Ui(() => Field<Panel>("panel_warning").Visible));
            Assert.Equal("Warning", app.Ui(() => Field<Label>("label_warning").Text));

            // The unit's memory changes (a write to 62xx lands in 61xx) and the window follows.
            app.Ui(() => App.Main.SendData_write("62", "01", "0E10", false));
            App.Until(() => Shown("xMereni", 0) == "360");
            app.Ui(() => App.Main.SendData_write("62", "06", "0000", false));
            App.Until(() => !app.Ui(() => Field<Panel>("panel_warning").Visible));
            app.View("xMereni");
        }

        [Fact]
        public void ChangedSetpointIsAskedWrittenReadBackAndStamped()
        {
            Connect();
            app.View("xNastaveni");
            app.View("xZarizeni");
            App.Until(() => Shown("xNastaveni", 0) == "400.0");
            // What the table sends when 410 is entered in the voltage setpoint.
            Later(() => App.Main.SendData_write("64", "01", "1004", true));
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            App.Until(() => Shown("xNastaveni", 0) == "410.0");
            Assert.True(Sent("640006011004"));
            string today = DateTime.Now.ToString("dd.MM.yyyy");
            Assert.True(Sent("66000C03" + today));
            Assert.True(Sent("66000C04" + Text("toolStripStatusLabelKeyNumber").PadRight(10)));
            App.Until(() => Shown("xZarizeni", 2) == today);

            // No leaves the unit as it is.
            Later(() => App.Main.SendData_write("64", "01", "0FB4", true));
            app.Answer(DialogResult.No);
            System.Threading.Thread.Sleep(500);
            Assert.False(Sent("640006010FB4"));
            app.View("xNastaveni");
            app.View("xZarizeni");
        }

        [Fact]
        public void SetModeRequestShowsTheButtonAndYesLeavesIt()
        {
            Connect(Par("07=01000000", "07=FFFF0000"));
            // The set-mode row (code 8) is read with the window that holds it.
            app.View("xMereni");
            Button button = Field<Button>("button_mode");
            App.Until(() => app.Ui(() => button.Visible));
            app.Ui(() =>
            {
                Assert.Equal("Set mode", button.Text);
                Assert.Equal(Color.Maroon, button.BackColor);
            });
            Later(() => App.Call(App.Main, "button_mode_Click", button, EventArgs.Empty));
            Assert.Equal("Do you want to exit the set mode?", app.Answer(DialogResult.Yes));
            App.Until(() => Sent("62000207"));
            // The unit clears 6107 and the button stays hidden.
            System.Threading.Thread.Sleep(1000);
            Assert.False(app.Ui(() => button.Visible));
            app.View("xMereni");
        }

        [Fact]
        public void DeviceQuestionIsAskedAndNoWritesZero()
        {
            Connect(Par("08=01000000", "08=01000001"));
            app.View("xMereni");
            Assert.Equal("Start the excitation test?", app.Answer(DialogResult.No));
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            App.Until(() => Sent("620006080000"));
            // Answered: the unit holds 0000 and asks no more.
            Assert.Empty(app.AnswerAll(1500));
            app.View("xMereni");
        }

        [Fact]
        public void ResetButtonWrites6C02AndTurnsGreyWhenTheUnitClears6B02()
        {
            Connect();
            app.View("xMereni");
            Form_Table table = (Form_Table)app.Window("xMereni");
            Func<DataGridViewDisableButtonCell> reset = () => (DataGridViewDisableButtonCell)table.dataGridView1[1, 11];
            App.Until(() => app.Ui(() => table.dataGridView1[1, 11] is DataGridViewDisableButtonCell && reset().Enabled));
            Assert.Equal("Reset", app.Ui(() => reset().Value));
            Later(() => App.Call(table, "dataGridView1_CellMouseDown", table.dataGridView1,
                new DataGridViewCellMouseEventArgs(1, 11, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))));
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            App.Until(() => Sent("6C000202"));
            App.Until(() => app.Ui(() => !reset().Enabled && reset().Style.ForeColor == Color.Gray));
            app.View("xMereni");
        }

        [Fact]
        public void SaveParametersWritesAParThatLoadsBackWithItsCrc()
        {
            Connect();
            string path = Path.GetTempFileName();
            temp.Add(path);
            bool progress = false;
            app.Ui(() => App.Main.ProgressBarDialog.Shown += (s, e) => progress = true);
            Later(() =>
            {
                SaveFileDialog dialog = Field<SaveFileDialog>("saveFileDialog_savePar");
                dialog.FileName = path;
                App.Call(App.Main, "saveFileDialog_savePar_FileOk", dialog, new System.ComponentModel.CancelEventArgs());
            });
            Assert.Equal("Parameters save successfuly!", app.Answer(DialogResult.OK, 20000));
            Assert.True(progress);
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(new[] { "[Sys]", "typ=220101" }, lines.Take(2));
            Assert.Contains("numberCU=0000012345", lines);
            Assert.Contains("crc=177C", lines);
            Assert.Contains("01=01000FA0", lines);
            Assert.Equal(File.ReadAllLines(App.Par).Length, lines.Length);
            Disconnect();
            app.LoadPar(path);
            Assert.Equal(new[] { "Parameters loaded successfully!" }, app.AnswerAll(2000));
        }

        [Fact]
        public void UploadWithRestrictionsSendsTheFileAndRefusesAnotherVersion()
        {
            // The unit holds 410 V; the file says 400 V.
            device = new Device(Par("01=01000FA0", "01=01001004"));
            App.Setting("BT_last_device", "02:00:00:00:00:02");
            App.Setting("last_protocol", 2);
            app.LoadPar(App.Par);
            Assert.Equal(new[] { "Parameters loaded successfully!" }, app.AnswerAll(2000));
            bool progress = false;
            app.Ui(() => App.Main.ProgressBarDialog.Shown += (s, e) => progress = true);
            Later(() => App.Call(App.Main, "withRestrictionToolStripMenuItem_Click", null, EventArgs.Empty));
            Assert.Equal("Successful write of parameters!", app.Answer(DialogResult.OK, 20000));
            Assert.True(progress);
            Assert.True(Sent("6C000201"));
            Assert.True(Sent("640006010FA0"));
            Assert.True(Sent("6C000200"));
            Disconnect();

            app.LoadPar(Par("typ=220101", "typ=221101"));
            app.AnswerAll(2000);
            Later(() => App.Call(App.Main, "withRestrictionToolStripMenuItem_Click", null, EventArgs.Empty));
            Assert.Equal("Parameters are intended for another device!\nParameter database version: 221101", app.Answer(DialogResult.OK, 20000));
            App.Until(() => app.Ui(() => !App.Main.ProgressBarDialog.IsOpen) && Text("toolStripStatusLabelConnection") == "Offline");
        }

        [Fact]
        public void ReadBackupShowsFactoryAndBackupYellowWhereTheyDiffer()
        {
            Connect();
            app.View("xNastaveni");
            app.Ui(() => App.Main.SendData_write("64", "01", "1004", false));
            App.Until(() => Shown("xNastaveni", 0) == "410.0");
            Form_Table table = (Form_Table)app.Window("xNastaveni");
            Func<int, string> cell = column => app.Ui(() => (string)table.dataGridView1[column, 0].FormattedValue);
            app.Click("zobrazitToolStripMenuItem_Click");
            App.Until(() => cell(7) == "400.0");
            App.Until(() => app.Ui(() => table.dataGridView1[6, 0].Style.BackColor == Color.Yellow && table.dataGridView1[7, 0].Style.BackColor == Color.Yellow));
            app.Ui(() =>
            {
                Assert.True(table.dataGridView1.Columns[6].Visible && table.dataGridView1.Columns[7].Visible);
                Assert.Equal("400.0", table.dataGridView1[6, 0].FormattedValue);
                Assert.Equal("20.00", table.dataGridView1[6, 4].FormattedValue);
                Assert.NotEqual(Color.Yellow, table.dataGridView1[6, 4].Style.BackColor);
            });
            // An upload start makes the unit back its values up; Update reads them again.
            app.Ui(() => App.Main.SendData_write("6C", "01", "", false));
            App.Until(() => Sent("6C000201") && app.Ui(() => Field<int>("com_status")) == 2);
            app.Click("aktualizovatToolStripMenuItem_Click");
            App.Until(() => cell(7) == "410.0");
            App.Until(() => app.Ui(() => table.dataGridView1[7, 0].Style.BackColor != Color.Yellow));
            Assert.Equal("400.0", cell(6));
            app.Click("zobrazitToolStripMenuItem_Click");
            app.View("xNastaveni");
        }

        [Fact]
        public void CheckCSWantsTheLengthAndTheChecksum()
        {
            Func<string, bool> check = frame => (bool)App.Call(App.Main, "checkCS", frame);
            string good = "\x1b" + "E1000A01" + "01000E74";
            good += Checksum(good);
            Assert.True(check(good));
            Assert.False(check(good.Substring(0, good.Length - 1) + "0"));
            // LEN one too big or too small.
            string longer = "\x1b" + "E1000B01" + "01000E74";
            Assert.False(check(longer + Checksum(longer)));
            Assert.False(check(good + "00"));
            Assert.False(check("\x1b" + "E1"));
            Assert.False(check(""));
        }

        static string Checksum(string text)
        {
            byte sum = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(text)) sum += b;
            return sum.ToString("X2");
        }

        [Fact]
        public void MakeAllCMDPacksTenFastThenFiveSlowRoundRobin()
        {
            object saved = App.Get(App.Main, "cmd");
            double interval = app.Ui(() => Field<System.Timers.Timer>("TimerTimeout").Interval);
            try
            {
                List<CMD> list = new List<CMD>
                {
                    new CMD { readCMD = "6101", ReadFrequency = '1', TimeoutRead = 200 },
                    new CMD { readCMD = "6301", ReadFrequency = '0', TimeoutRead = 700 },
                    new CMD { readCMD = "6102", ReadFrequency = '1', TimeoutRead = 300 },
                    new CMD { readCMD = "6302", ReadFrequency = '0', TimeoutRead = 100 },
                    new CMD { readCMD = "6103", ReadFrequency = '1', TimeoutRead = 100 },
                };
                string first = app.Ui(() =>
                {
                    App.Set(App.Main, "cmd", list);
                    App.Set(App.Main, "lastOne", 0);
                    App.Set(App.Main, "lastZero", 0);
                    return (string)App.Call(App.Main, "MakeAllCMD");
                });
                string fast = "610161026103610161026103610161026103" + "6101";
                string slow = "63016302630163026301";
                string body = "\x1b" + "60" + "003C" + fast + slow;
                Assert.Equal(body + Checksum(body), first);
                Assert.Equal(new[] { 0, 2, 4, 0, 2, 4, 0, 2, 4, 0, 1, 3, 1, 3, 1 }, Field<System.Collections.ObjectModel.ObservableCollection<int>>("receivedIndex_collection"));
                Assert.Equal(700, Field<System.Timers.Timer>("TimerTimeout").Interval);
                // The next packet goes on where this one stopped.
                string second = app.Ui(() => (string)App.Call(App.Main, "MakeAllCMD"));
                Assert.StartsWith("\x1b" + "60003C61026103", second);
                Assert.Contains("6302630163026301", second);

                // Without fast commands all 15 slots are slow ones; no timeout gives 200 ms.
                list = new List<CMD> { new CMD { readCMD = "6501", ReadFrequency = '0' } };
                string only = app.Ui(() =>
                {
                    App.Set(App.Main, "cmd", list);
                    App.Set(App.Main, "lastOne", 0);
                    App.Set(App.Main, "lastZero", 0);
                    return (string)App.Call(App.Main, "MakeAllCMD");
                });
                Assert.Equal("\x1b" + "60003C" + string.Concat(Enumerable.Repeat("6501", 15)), only.Substring(0, only.Length - 2));
                Assert.Equal(200, Field<System.Timers.Timer>("TimerTimeout").Interval);
            }
            finally
            {
                app.Ui(() =>
                {
                    App.Set(App.Main, "cmd", saved);
                    App.Set(App.Main, "lastOne", 0);
                    App.Set(App.Main, "lastZero", 0);
                    Field<System.Timers.Timer>("TimerTimeout").Interval = interval;
                });
            }
        }
    }
}
