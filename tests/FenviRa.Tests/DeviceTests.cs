/*
 * Tests the Bluetooth jobs end to end: a Device object answers the program's requests and records
 * each one in its Log, while the tests press the dialog's buttons, call handlers on the UI thread
 * or type with xdotool, then wait on status fields, table cells and the requests sent. Connect
 * creates the Device, scans, picks the single listed entry and waits for com_status 2; Disconnect
 * presses Connect again and waits until the status bar reads Offline. Dispose disconnects if still
 * connected, disposes the device, closes windows and resets the settings and offline data that
 * tests change. Sent and Count match logged requests by prefix, so checks rely on the exact hex
 * text the program writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using Timers = System.Timers;

namespace FenviRa.Tests
{
    /// <summary>
    /// The jobs with a unit connected over Bluetooth: the device stand-in answers through the
    /// Bluetooth stand-in, and each test drives Main as a person would.
    /// </summary>
    [Collection("App")]
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// The shared fixture that marshals calls to the UI thread.
        /// </summary>
        readonly App app;
        /// <summary>
        /// Read when the instance is built and written back in Dispose.
        /// </summary>
        readonly object windows = App.Setting("Windows");
        readonly List<string> temp = new List<string>();
        /// <summary>
        /// Set by Connect or directly by a test; it stays null when no device is started, which
        /// Dispose checks.
        /// </summary>
        Device device;

        public DeviceTests(App app) { this.app = app; }

        public void Dispose()
        {
            // Disconnects only while the status bar still shows Bluetooth; finally disposes the
            // device even if disconnecting fails.
            try { if (Text("toolStripStatusLabelConnection") == "Bluetooth") Disconnect(); }
            finally { if (device != null) device.Dispose(); }
            // Closes a snapshot of the open windows, one UI call per window.
            foreach (Form form in app.Ui(() => Field<Form[]>("Form_table").Where(f => f != null).ToArray())) app.Ui(() => form.Close());
            // Cleared rather than restored, so a later connectLast has no stored device or
            // protocol to reconnect to.
            App.Setting("BT_last_device", "");
            App.Setting("last_protocol", 0);
            App.Setting("Windows", windows);
            App.Call(App.Settings, "Save");
            // Nothing stays loaded offline.
            app.Ui(() => { App.Set(App.Main, "loadData", null); App.Set(App.Main, "load_CU_number", ""); });
            foreach (string file in temp) File.Delete(file);
        }

        /// <summary>
        /// The Bluetooth dialog that Main holds.
        /// </summary>
        internal static Form_BluetoothConnection Bt { get { return (Form_BluetoothConnection)App.Get(App.Main, "BluetoothConnection"); } }
        /// <summary>
        /// The dialog's device list, which a scan fills.
        /// </summary>
        static ComboBox List { get { return (ComboBox)App.Get(Bt, "comboBox_BTdevices"); } }
        internal static string Text(string item) { return ((ToolStripItem)App.Get(App.Main, item)).Text; }
        internal static T Field<T>(string name) { return (T)App.Get(App.Main, name); }
        /// <summary>
        /// Polls the condition on the UI thread until it holds, for up to ms (10 s by default).
        /// </summary>
        void Wait(Func<bool> condition, int ms = 10000) { App.Until(() => app.Ui(condition), ms); }
        /// <summary>
        /// BeginInvoke queues the action and returns, so the test can go on to answer a box that
        /// the action opens.
        /// </summary>
        void Later(Action action) { App.Main.BeginInvoke(action); }
        /// <summary>
        /// Log is locked while being read; a request counts when a logged line starts with the
        /// given text.
        /// </summary>
        int Count(string request) { lock (device.Log) return device.Log.Count(line => line.StartsWith(request)); }
        bool Sent(string request) { return Count(request) > 0; }
        /// <summary>What a table window shows in a column.</summary>
        string Shown(string table, int row, int column = 1) { return app.Ui(() => (string)((Form_Table)app.Window(table)).dataGridView1[column, row].FormattedValue); }
        /// <summary>What the program sends for a changed value; ask = with Confirm change.</summary>
        void Write(string sid, string index, string data, bool ask = false) { Later(() => App.Main.SendData_write(sid, index, data, ask)); }

        /// <summary>A copy of the sample .par with some text replaced.</summary>
        string Par(string text, string by)
        {
            string path = Path.GetTempFileName();
            // Every occurrence of text is replaced by by.
            File.WriteAllText(path, File.ReadAllText(App.Par).Replace(text, by));
            temp.Add(path);
            return path;
        }

        /// <summary>Scan, or Connect/Disconnect, maybe with an entry of the device list chosen.</summary>
        static void Press(App app, string button, int? selected = null)
        {
            // The click handler is called directly with a null sender; a selected of -1 clears the
            // choice before the click.
            app.Ui(() => { if (selected.HasValue) List.SelectedIndex = selected.Value; App.Call(Bt, "button_" + button + "BT_Click", null, EventArgs.Empty); });
        }
        /// <summary>
        /// Waits up to 20 s for com_status 2, which the tests treat as connected.
        /// </summary>
        static void Connected(App app) { App.Until(() => app.Ui(() => Field<int>("com_status")) == 2, 20000); }

        /// <summary>Starts the device, scans, picks it and connects, as the Bluetooth dialog does.</summary>
        internal static Device Connect(App app, string par = null)
        {
            // The device is created before the scan so that the scan can find it.
            Device device = new Device(par);
            Press(app, "scan");
            // Exactly one entry must appear before Connect is pressed.
            App.Until(() => app.Ui(() => List.Items.Count) == 1);
            Press(app, "connect", 0);
            Connected(app);
            // The caller owns the returned device and disposes it.
            return device;
        }
        void Connect(string par = null) { device = Connect(app, par); }

        void Disconnect() { Disconnect(app); }

        /// <summary>Presses Disconnect and waits until the program is offline.</summary>
        internal static void Disconnect(App app)
        {
            // The same button disconnects; it is pressed only while com_protocol is not 0.
            if (app.Ui(() => App.Main.com_protocol) != 0)
                Press(app, "connect");
            // Offline also requires connected and keyPressed to be false, so the next step never
            // meets a half-closed link.
            App.Until(() => app.Ui(() => Text("toolStripStatusLabelConnection") == "Offline" && !Field<bool>("connected") && !Field<bool>("keyPressed")));
        }

        [Fact]
        public void ScanListsTheDeviceConnectShowsItAndDisconnectGoesOffline()
        {
            // Created here rather than through Connect, so the scan and connect steps can be
            // checked one at a time.
            device = new Device();
            TextBox state = (TextBox)App.Get(Bt, "textBox_state");
            Press(app, "scan");
            Wait(() => List.Items.Count == 1);
            // An entry shows the MAC and then the name, with a leading space.
            Assert.Equal(" MAC: 02:00:00:00:00:02 | Name: Exciter", app.Ui(() => List.Items[0]));
            Press(app, "connect", -1);
            // Pressing Connect with no entry chosen only reports this in the state box.
            Assert.Equal("Select device!", app.Ui(() => state.Text));

            Press(app, "connect", 0);
            Connected(app);
            app.Ui(() =>
            {
                Assert.Equal("Bluetooth", Text("toolStripStatusLabelConnection"));
                Bitmap image = (Bitmap)((ToolStripItem)App.Get(App.Main, "toolStripStatusLabelConnection")).Image;
                Bitmap bt = (Bitmap)typeof(Main).Assembly.GetType("FenviRa.Properties.Resources").GetProperty("BT", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                // One pixel of the status icon is compared with the BT resource, which is reached
                // by reflection as a static non-public property.
                Assert.Equal(bt.GetPixel(8, 8), image.GetPixel(8, 8));
                // Both the device version and the database version are read from the connected
                // unit.
                Assert.Equal("220101", Text("toolStripStatusLabelDeviceVersion"));
                Assert.Equal("220101", Text("toolStripStatusLabelDatabaseVersion"));
                Assert.Equal(new[] { "aGraf", "xMereni", "xNastaveni", "xZarizeni" },
                    Field<ToolStripMenuItem>("viewToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            });
            // The dialog's state text changes after the status bar does, so the test waits for it.
            Wait(() => state.Text == "Connected: Exciter");
            Assert.Equal("02:00:00:00:00:02", App.Setting("BT_last_device"));
            // The connected MAC and protocol 2 are stored for the next start.
            Assert.Equal(2, App.Setting("last_protocol"));
            Disconnect();
            // Disconnecting clears the device version.
            Assert.Equal("", Text("toolStripStatusLabelDeviceVersion"));
        }

        [Fact]
        public void NextStartReconnectsToTheStoredDevice()
        {
            Connect();
            Disconnect();
            // The settings as the next start reads them.
            App.Call(App.Settings, "Reload");
            // The MAC survived Save and Reload; Language is checked as EN as well.
            Assert.Equal("02:00:00:00:00:02", App.Setting("BT_last_device"));
            Assert.Equal("EN", App.Setting("Language"));
            // What Main_Load runs at start.
            app.Ui(() => App.Call(App.Main, "connectLast"));
            Connected(app);
            Assert.Equal("Bluetooth", Text("toolStripStatusLabelConnection"));
        }

        [Fact]
        public void ScanWithoutADeviceFindsNothingAndEndsAfter8Seconds()
        {
            // Clears BLE_DEVICE, so the scan has nothing to find.
            Environment.SetEnvironmentVariable("BLE_DEVICE", null);
            // A scan of an earlier test may still run its 8 s.
            Wait(() => !((Timer)App.Get(Bt, "timer_scanTimeout")).Enabled, 9000);
            Press(app, "scan");
            System.Threading.Thread.Sleep(7000);
            // At 7 s the scan is still running; the wait below of up to 3 s more brackets the 8 s
            // end.
            Assert.True(Bt.connecting);
            App.Until(() => !Bt.connecting, 3000);
            // An empty list with the status still Offline.
            Assert.Equal(0, app.Ui(() => List.Items.Count));
            Assert.Equal("Offline", Text("toolStripStatusLabelConnection"));
        }

        [Fact]
        public void SerialPortStaysChosenWhenItsListClosesWithoutAChoice()
        {
            Form serial = Field<Form>("SerialConnection");
            ComboBox ports = (ComboBox)App.Get(serial, "comboBox_connection");
            app.ClickLater("ToolStripMenuItem_Serial_Click");
            Wait(() => serial.Visible);
            string port = app.Ui(() => ports.Text);
            // Screen point at the centre of the combo box, for xdotool.
            Point list = app.Ui(() => ports.PointToScreen(new Point(ports.Width / 2, ports.Height / 2)));
            // A real click opens the drop-down and Escape closes it without a choice.
            App.Xdotool("mousemove " + list.X + " " + list.Y + " click 1 sleep 0.5 key Escape sleep 0.3");
            try
            {
                // Both the box's text and the COM_port setting keep the port that was shown
                // before.
                Assert.Equal(port, app.Ui(() => ports.Text));
                Assert.Equal(port, App.Setting("COM_port"));
            }
            finally { app.Ui(() => serial.Close()); }
        }

        [Fact]
        public void LiveValuesFollowTheDeviceAndTheWarningBitShowsThePanel()
        {
            Connect();
            app.View("xMereni");
            // Waits for the first live read; rows 1 and 2 are then checked at once.
            App.Until(() => Shown("xMereni", 0) == "370");
            Assert.Equal("12.34", Shown("xMereni", 1));
            Assert.Equal("50", Shown("xMereni", 2));
            // 6106 = 0001: the warning bit of the state message.
            Wait(() => Field<Panel>("panel_warning").Visible);
            // The warning panel's label reads Warning.
            Assert.Equal("Warning", app.Ui(() => Field<Label>("label_warning").Text));

            // The unit's memory changes (a write to 62xx lands in 61xx) and the window follows.
            Write("62", "01", "0E10");
            // The open window must follow the change without being reopened.
            App.Until(() => Shown("xMereni", 0) == "360");
            // Clearing index 06 drops the warning bit, so the panel hides.
            Write("62", "06", "0000");
            Wait(() => !Field<Panel>("panel_warning").Visible);
            // A second View closes the window.
            app.View("xMereni");
        }

        /// <summary>
        /// Clicks a value cell and types into its editor with real key presses, as a person does.
        /// Enter is released a moment after it is pressed.
        /// </summary>
        internal static void Type(App app, string table, int row, string text)
        {
            Point cell = app.Ui(() =>
            {
                DataGridView grid = ((Form_Table)app.Window(table)).dataGridView1;
                Rectangle r = grid.GetCellDisplayRectangle(1, row, false);
                // The centre of the value cell, in screen coordinates.
                return grid.PointToScreen(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
            });
            // The click opens the cell; Ctrl+A and Backspace empty the editor before typing.
            App.Xdotool("mousemove " + cell.X + " " + cell.Y + " click 1 sleep 0.5 key ctrl+a BackSpace");
            // An empty text types nothing, which leaves the field empty.
            if (text != "") App.Xdotool("type --delay 30 \"" + text + "\"");
            // Enter is held for 150 ms before it is released.
            App.Xdotool("keydown Return sleep 0.15 keyup Return");
        }

        [Fact]
        public void TypedValueIsAskedWrittenReadBackAndStamped()
        {
            Connect();
            App.Setting("ConfirmChange", true);
            app.View("xNastaveni");
            // Row 5 must hold its read value before anything is edited.
            App.Until(() => Shown("xNastaveni", 5) == "10");
            // A number edited first: No leaves the unit as it is.
            Type(app, "xNastaveni", 0, "401");
            // Answering No leaves the unit's value as it is.
            Assert.Equal("Change value?", app.Answer(DialogResult.No));
            // Ramp time (E, write address 6405) takes the typed text, not the last value read.
            Type(app, "xNastaveni", 5, "12");
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            // The typed 12 goes out as 000C on write address 6405.
            App.Until(() => Sent("64000605000C"));
            App.Until(() => Shown("xNastaveni", 5) == "12");
            string today = DateTime.Now.ToString("dd.MM.yyyy");
            // Every accepted write is stamped with today's date in dd.MM.yyyy and with the key
            // number padded to 10 characters.
            App.Until(() => Sent("66000C03" + today) && Sent("66000C04" + Text("toolStripStatusLabelKeyNumber").PadRight(10)));
            // The declined edit of row 0 sent nothing to its address.
            Assert.False(Sent("64000601"));
            // An empty field sends nothing; without Confirm change the value goes at once.
            Type(app, "xNastaveni", 5, "");
            Assert.Empty(app.AnswerAll(1000));
            // An empty field opens no box, and the count stays at the one earlier write.
            Assert.Equal(1, Count("640006"));
            App.Setting("ConfirmChange", false);
            Type(app, "xNastaveni", 5, "15");
            // Without ConfirmChange, 15 goes straight out as 000F, making two writes in all.
            App.Until(() => Sent("64000605000F"));
            Assert.Equal(2, Count("640006"));
            // As if the ramp time's row had koef 0.5 and offset 10: (16.5 - 10) / 0.5 = 13 = 000D.
            app.Ui(() =>
            {
                ((float[])App.Get(app.Window("xNastaveni"), "koef"))[5] = 0.5f;
                ((float[])App.Get(app.Window("xNastaveni"), "offset"))[5] = 10;
            });
            Type(app, "xNastaveni", 5, "16.5");
            App.Until(() => Sent("64000605000D"));
            // The display shows 16.5 again while the raw value sent is 13.
            App.Until(() => Shown("xNastaveni", 5) == "16.5");
            // Closes the window; View toggles.
            app.View("xNastaveni");

            // A text (write SID 66) is padded to 10 characters.
            app.View("xZarizeni");
            // Row 2 shows the date stamped by the earlier writes.
            App.Until(() => Shown("xZarizeni", 2) == today);
            Type(app, "xZarizeni", 4, "VODARNA 2");
            // The 9 typed characters plus one space make the 10 that are sent.
            App.Until(() => Sent("66000C05VODARNA 2 "));
            App.Until(() => Shown("xZarizeni", 4) == "VODARNA 2 ");
            // ConfirmChange is turned back on and the window is closed.
            App.Setting("ConfirmChange", true);
            app.View("xZarizeni");
        }

        [Fact]
        public void SetModeRequestShowsTheButtonAndYesLeavesIt()
        {
            // The device starts from a .par with entry 07 altered, which the test expects to raise
            // the set-mode request.
            Connect(Par("07=01000000", "07=FFFF0000"));
            // The set-mode row (code 8) is read with the window that holds it.
            app.View("xMereni");
            Button button = Field<Button>("button_mode");
            Wait(() => button.Visible);
            Assert.Equal("Set mode", button.Text);
            // The button shows its caption on a Maroon background.
            Assert.Equal(Color.Maroon, button.BackColor);
            // Called through Later, so the question box can be answered here.
            Later(() => App.Call(App.Main, "button_mode_Click", button, EventArgs.Empty));
            Assert.Equal("Do you want to exit the set mode?", app.Answer(DialogResult.Yes));
            // Yes sends the request that the device logs as 62000207.
            App.Until(() => Sent("62000207"));
            // The unit clears 6107 and the button stays hidden.
            System.Threading.Thread.Sleep(1000);
            Assert.False(app.Ui(() => button.Visible));
            app.View("xMereni");
        }

        [Fact]
        public void DeviceQuestionIsAskedAndNoWritesZero()
        {
            // Entry 08 is altered so that the device asks its question when the row is read.
            Connect(Par("08=01000000", "08=01000001"));
            app.View("xMereni");
            Assert.Equal("Start the excitation test?", app.Answer(DialogResult.No));
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            // Answering No, then Yes to the confirmation, writes 0000 to index 08.
            App.Until(() => Sent("620006080000"));
            // A read already in flight may ask once more; then the unit holds 0000 and asks no more.
            app.AnswerAll(1500);
            Assert.Empty(app.AnswerAll(1500));
            app.View("xMereni");
        }

        [Fact]
        public void ResetButtonWrites6C02AndTurnsGreyWhenTheUnitClears6B02()
        {
            Connect();
            app.View("xMereni");
            Form_Table table = (Form_Table)app.Window("xMereni");
            Func<DataGridViewDisableButtonCell> reset = () => table.dataGridView1[1, 11] as DataGridViewDisableButtonCell;
            // Row 11 holds a button cell; the test waits until the cell exists and is enabled.
            Wait(() => reset() != null && reset().Enabled);
            Assert.Equal("Reset", app.Ui(() => reset().Value));
            // Calls the mouse-down handler directly for cell (1, 11), queued so the confirmation
            // can be answered.
            Later(() => App.Call(table, "dataGridView1_CellMouseDown", table.dataGridView1,
                new DataGridViewCellMouseEventArgs(1, 11, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))));
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            App.Until(() => Sent("6C000202"));
            // Once the unit clears its flag, the cell is disabled and drawn grey.
            Wait(() => !reset().Enabled && reset().Style.ForeColor == Color.Gray);
            app.View("xMereni");
        }

        [Fact]
        public void SaveParametersWritesAParThatLoadsBackWithItsCrc()
        {
            Connect();
            string path = Path.GetTempFileName();
            temp.Add(path);
            bool progress = false;
            // progress records that the progress dialog was shown during the save.
            app.Ui(() => App.Main.ProgressBarDialog.Shown += (s, e) => progress = true);
            Later(() =>
            {
                SaveFileDialog dialog = Field<SaveFileDialog>("saveFileDialog_savePar");
                dialog.FileName = path;
                // The FileOk handler is called with FileName already set, so no dialog appears.
                App.Call(App.Main, "saveFileDialog_savePar_FileOk", dialog, new System.ComponentModel.CancelEventArgs());
            });
            // A busy window while answers come in (a closing file dialog) costs no timeouts.
            Later(() => System.Threading.Thread.Sleep(600));
            // The save may take up to 20 s.
            Assert.Equal("Parameters save successfuly!", app.Answer(DialogResult.OK, 20000));
            Assert.True(progress);
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(new[] { "[Sys]", "typ=220101" }, lines.Take(2));
            Assert.Contains("numberCU=0000012345", lines);
            Assert.Contains("crc=177C", lines);
            Assert.Contains("01=01000FA0", lines);
            // The written file starts with the header, holds the unit's number and the same crc,
            // and has as many lines as the sample.
            Assert.Equal(File.ReadAllLines(App.Par).Length, lines.Length);
            Disconnect();
            app.LoadPar(path);
            // The saved file loads back offline with no warning.
            Assert.Equal(new[] { "Parameters loaded successfully!" }, app.AnswerAll(2000));
        }

        [Fact]
        public void UploadWithRestrictionsSendsTheFileAndRefusesAnotherVersion()
        {
            // The unit holds 410 V; the file says 400 V. Upload connects the last device.
            device = new Device(Par("01=01000FA0", "01=01001004"));
            // The two settings let the upload connect by itself, with no Connect call.
            App.Setting("BT_last_device", "02:00:00:00:00:02");
            App.Setting("last_protocol", 2);
            app.LoadPar(App.Par);
            Assert.Equal(new[] { "Parameters loaded successfully!" }, app.AnswerAll(2000));
            bool progress = false;
            app.Ui(() => App.Main.ProgressBarDialog.Shown += (s, e) => progress = true);
            app.ClickLater("withRestrictionToolStripMenuItem_Click");
            Assert.Equal("Successful write of parameters!", app.Answer(DialogResult.OK, 20000));
            Assert.True(progress);
            // The value write is framed by the 6C0002 requests ending in 01 and 00.
            App.Until(() => Sent("6C000201") && Sent("640006010FA0") && Sent("6C000200"));
            Disconnect();
            // Counted so the refused attempt below can be shown to add no upload.
            int uploads = Count("6C000201");

            // A file with a different typ.
            app.LoadPar(Par("typ=220101", "typ=221101"));
            // Boxes from this load are dismissed unchecked.
            app.AnswerAll(2000);
            app.ClickLater("withRestrictionToolStripMenuItem_Click");
            Assert.Equal("Parameters are intended for another device!\nParameter database version: 221101", app.Answer(DialogResult.OK, 20000));
            // A poll that ran while the link was dropped may mark it connected again, and its
            // loss then asks to reconnect (a race of the timer threads).
            app.AnswerAll(1500, DialogResult.No);
            Wait(() => !App.Main.ProgressBarDialog.IsOpen && Text("toolStripStatusLabelConnection") == "Offline");
            // The refused upload sent no new start request.
            Assert.Equal(uploads, Count("6C000201"));
        }

        [Fact]
        public void ReadBackupShowsFactoryAndBackupYellowWhereTheyDiffer()
        {
            Connect();
            app.View("xNastaveni");
            Write("64", "01", "1004");
            // The unit now holds 410.0 in row 0.
            App.Until(() => Shown("xNastaveni", 0) == "410.0");
            DataGridView grid = ((Form_Table)app.Window("xNastaveni")).dataGridView1;
            // Row 0 is yellow in both columns 6 and 7 when they differ from the current value.
            Func<bool> yellow = () => grid[6, 0].Style.BackColor == Color.Yellow && grid[7, 0].Style.BackColor == Color.Yellow;
            // The read-back shows the value a tick before the write state ends; Show acts only after.
            Wait(() => Field<int>("com_status") == 2);
            // Show reads the values and makes columns 6 and 7 visible.
            app.Click("zobrazitToolStripMenuItem_Click");
            App.Until(() => Shown("xNastaveni", 0, 7) == "400.0");
            Wait(yellow);
            app.Ui(() =>
            {
                Assert.True(grid.Columns[6].Visible && grid.Columns[7].Visible);
                Assert.Equal("400.0", grid[6, 0].FormattedValue);
                Assert.Equal("20.00", grid[6, 4].FormattedValue);
                // Row 4 equals its value in column 6, so it is not yellow.
                Assert.NotEqual(Color.Yellow, grid[6, 4].Style.BackColor);
            });
            // Back to the factory value: no longer yellow. Update asks the unit again.
            Write("64", "01", "0FA0");
            Wait(() => !yellow());
            // Counted before Update, so the check can see a new read request.
            int before = Count("60002072017301");
            Wait(() => Field<int>("com_status") == 2);
            app.Click("aktualizovatToolStripMenuItem_Click");
            App.Until(() => Count("60002072017301") > before);
            // Column 7 keeps 400.0.
            Assert.Equal("400.0", Shown("xNastaveni", 0, 7));
            // Show again hides the columns, and View closes the window.
            app.Click("zobrazitToolStripMenuItem_Click");
            app.View("xNastaveni");

            // Settings on four addresses fill one packet of eight: its last answer (7304) is kept too.
            System.Data.DataTable db = Field<List<System.Data.DataTable>>("DBs")[Array.IndexOf(Field<string[]>("databases_"), "xNastaveni")];
            // Row 5's read address becomes 6304 so that four setting addresses share one packet;
            // finally puts back 6305.
            app.Ui(() => db.Rows[5][3] = "6304");
            try
            {
                before = Count("60002072017301");
                app.Click("aktualizovatToolStripMenuItem_Click");
                App.Until(() => Count("60002072017301") > before);
                Wait(() => Field<int>("com_status") == 2);
                app.View("xNastaveni");
                // Row 4's column 7 value still shows after the packed read.
                Assert.Equal("20.00", Shown("xNastaveni", 4, 7));
                app.View("xNastaveni");
            }
            finally { app.Ui(() => db.Rows[5][3] = "6305"); }
        }

        /// <summary>
        /// Sums the ASCII codes modulo 256 into two hex digits; for example, "AB" gives 65 + 66 =
        /// 131, which is "83".
        /// </summary>
        static string Checksum(string text) { return Encoding.ASCII.GetBytes(text).Aggregate((byte)0, (sum, b) => (byte)(sum + b)).ToString("X2"); }

        [Fact]
        public void CheckCSWantsTheLengthAndTheChecksum()
        {
            Func<string, bool> check = frame => (bool)App.Call(App.Main, "checkCS", frame);
            // Escape, the header with its length field, the data, and then the checksum of
            // everything before it.
            string good = "\x1b" + "E1000A01" + "01000E74";
            good += Checksum(good);
            Assert.True(check(good));
            // Changing the last checksum character must fail the check.
            Assert.False(check(good.Substring(0, good.Length - 1) + "0"));
            // LEN one too big, or two chars too many.
            string longer = "\x1b" + "E1000B01" + "01000E74";
            Assert.False(check(longer + Checksum(longer)));
            Assert.False(check(good + "00"));
            // Frames that are too short, or empty, are refused without throwing.
            Assert.False(check("\x1b" + "E1"));
            Assert.False(check(""));
        }

        string Pack(params CMD[] commands)
        {
            return app.Ui(() =>
            {
                // With commands given, replaces the list and resets both round-robin positions;
                // with none, packing goes on from where the last packet stopped.
                if (commands.Length > 0) { App.Set(App.Main, "cmd", commands.ToList()); App.Set(App.Main, "lastOne", 0); App.Set(App.Main, "lastZero", 0); }
                // MakeAllCMD returns the whole frame, checksum included.
                return (string)App.Call(App.Main, "MakeAllCMD");
            });
        }

        [Fact]
        public void MakeAllCMDPacksTenFastThenFiveSlowRoundRobin()
        {
            // Saved so that finally can restore the command list and the timeout.
            object saved = App.Get(App.Main, "cmd");
            Timers.Timer timeout = Field<Timers.Timer>("TimerTimeout");
            double interval = timeout.Interval;
            // ReadFrequency '1' marks a fast command and '0' a slow one.
            Func<string, char, int, CMD> read = (address, rate, ms) => new CMD { readCMD = address, ReadFrequency = rate, TimeoutRead = ms };
            // The test packs in place of a tick: no tick runs meanwhile (each one takes this lock).
            object tick = Field<Timers.Timer>("SendData");
            // Held until finally, so no tick touches cmd while it is swapped.
            System.Threading.Monitor.Enter(tick);
            try
            {
                string body = "\x1b" + "60003C" + "6101610261036101610261036101610261036101" + "63016302630163026301";
                // The fast 6101, 6102 and 6103 fill ten slots in turn, and the slow 6301 and 6302
                // fill five.
                Assert.Equal(body + Checksum(body), Pack(read("6101", '1', 200), read("6301", '0', 700), read("6102", '1', 300), read("6302", '0', 100), read("6103", '1', 100)));
                // Each slot's index into cmd: the fast commands are at 0, 2 and 4, the slow ones
                // at 1 and 3.
                Assert.Equal(new[] { 0, 2, 4, 0, 2, 4, 0, 2, 4, 0, 1, 3, 1, 3, 1 }, Field<System.Collections.ObjectModel.ObservableCollection<int>>("receivedIndex_collection"));
                // The slowest command sets the answer's timeout.
                Assert.Equal(700, timeout.Interval);
                // The next packet goes on where this one stopped.
                Assert.StartsWith("\x1b" + "60003C" + "6102610361016102610361016102610361016102" + "63026301630263016302", Pack());

                // Without fast commands all 15 slots are slow ones; no timeout gives 200 ms.
                Assert.StartsWith("\x1b" + "60003C" + string.Concat(Enumerable.Repeat("6501", 15)), Pack(read("6501", '0', 0)));
                // A single slow command with timeout 0 leaves the interval at 200 ms.
                Assert.Equal(200, timeout.Interval);
            }
            finally
            {
                // Restores the list and both positions, then the interval, and releases the lock
                // last.
                app.Ui(() => { App.Set(App.Main, "cmd", saved); App.Set(App.Main, "lastOne", 0); App.Set(App.Main, "lastZero", 0); });
                timeout.Interval = interval;
                System.Threading.Monitor.Exit(tick);
            }
        }
    }
}
