/*
 * Finds Bluetooth LE devices with a Windows device watcher, connects to one of them over GATT and
 * passes its data on to Program.main. A scan is started by the Scan button or by autoConnect. A
 * manual scan fills the combo box and the parallel _knownDevices list, while autoConnect connects
 * straight to the device whose address text matches the saved BT_last_device. ConnectDevice looks
 * up one service and four characteristics, subscribes to notifications on three of them, and
 * records Bluetooth as the protocol in Program.main and in the settings. Notification packets are
 * assembled in InputData and handed to Program.main.DataRX as one ASCII frame once enough slots
 * have arrived; WriteCharacteristic sends commands and disconnect tears the link down. Watcher and
 * GATT events arrive off the UI thread, so the form's controls are updated from them through
 * Invoke-based helpers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;
using System.Text;
using System.Globalization;

namespace FenviRa
{
    public partial class Form_BluetoothConnection : Form
    {
        /// <summary>
        /// Devices reported with an empty name are kept here instead of in the combo box;
        /// clearDevices empties it together with the other list.
        /// </summary>
        private List<DeviceInformation> UnknownDevices = new List<DeviceInformation>();
        /// <summary>
        /// Holds the named devices in the same order as the combo box items, because
        /// button_connectBT_Click picks the device by comboBox_BTdevices.SelectedIndex.
        /// DeviceWatcher_Added, DeviceWatcher_Removed and clearDevices change both together so the
        /// indices stay aligned.
        /// </summary>
        private List<DeviceInformation> _knownDevices = new List<DeviceInformation>();
        /// <summary>
        /// Device opened by ConnectDevice; disconnect treats a non-null value as something to tear
        /// down and disposes it after the services.
        /// </summary>
        private BluetoothLEDevice bluetoothLeDevice;
        /// <summary>
        /// A new watcher is created for each scan, and this code calls Stop on it only while
        /// DeviceWatcherEN is true.
        /// </summary>
        private DeviceWatcher deviceWatcher;
        /// <summary>
        /// Characteristics found by UUID in ConnectDevice. Commands go to the write one, and each
        /// of the three read ones fills one 244-byte slot of InputData. disconnect sets all four
        /// back to null.
        /// </summary>
        private GattCharacteristic characteristic_write = null;
        private GattCharacteristic characteristic_read_0 = null;
        private GattCharacteristic characteristic_read_1 = null;
        private GattCharacteristic characteristic_read_2 = null;
        private IReadOnlyList<GattCharacteristic> characteristics;
        /// <summary>
        /// Service list from the last successful GetGattServicesAsync; disconnect disposes each
        /// entry before the device.
        /// </summary>
        private IReadOnlyList<GattDeviceService> services;

        /// <summary>
        /// Ends a scan after SCAN_TIMEOUT. It is started by StartBleDeviceWatcher and autoConnect,
        /// and stopped by its own Tick and by the connect button when it disconnects.
        /// </summary>
        private System.Windows.Forms.Timer timer_scanTimeout = new System.Windows.Forms.Timer();

        /// <summary>
        /// True from the watcher's Start until this code stops it. Every Stop call here is guarded
        /// by it, so a watcher that was never started, or was already stopped here, is not stopped
        /// again.
        /// </summary>
        private bool DeviceWatcherEN = false;
        /// <summary>
        /// Set only by autoConnect; while it is true, DeviceWatcher_Added connects to the saved
        /// device instead of listing devices. It is cleared when that device is found, on timeout,
        /// or when the connect button disconnects.
        /// </summary>
        private bool autoConnectEN = false;
        private bool BTconnected = false;
        /// <summary>
        /// True while a scan or connection attempt runs. It is set by StartBleDeviceWatcher and the
        /// connect button, and cleared on timeout, after a finished connection and in disconnect.
        /// </summary>
        public bool connecting = false;       
        /// <summary>
        /// Copied from autoConnect's argument, reset to false by a manual scan, and read in
        /// DeviceWatcher_Stopped.
        /// </summary>
        private bool reconnect = false;

        /// <summary>
        /// Localized texts filled by setLanguage from the Language setting; they stay null if the
        /// setting matches none of its cases.
        /// </summary>
        private string LookingForDevice;
        private string DeviceName;
        private string ConnectionError;
        private string Connecting;
        private string SelectDevice;
        private string Connected;
        private string Connect;
        private string Disconnect;
        private string Chyba;
        private string Odpojit;
        private string Varovani;
        private string ZnovuVyhledat;

        /// <summary>
        /// Reassembly buffer for one frame: three slots of BT_PACKET_LENGTH bytes (3 × 244 = 732),
        /// one slot per read characteristic, plus four bytes at the end. Bytes remain from earlier
        /// packets until they are overwritten.
        /// </summary>
        private byte[] InputData = new byte[736];
        private const int BT_PACKET_LENGTH = 244;
        /// <summary>
        /// One flag per slot of InputData, set when that slot's characteristic has delivered and
        /// cleared by Process_data only when a whole frame is passed on.
        /// </summary>
        private bool[] data_ready = new bool[3];

        /// <summary>
        /// Values compared with Program.main.com_protocol; ConnectDevice stores COM_PROTOCOL_BT
        /// there and in the last_protocol setting.
        /// </summary>
        private const int COM_PROTOCOL_OFF = 0x00;
        private const int COM_PROTOCOL_SERIAL = 0x01;
        private const int COM_PROTOCOL_BT = 0x02;

        /// <summary>
        /// Kinds passed as the third argument of Program.main.ShowErrorDialog.
        /// </summary>
        private const int MESSAGE_BOX_ERROR = 0x00;
        private const int MESSAGE_BOX_WARNING = 0x01;
        private const int MESSAGE_BOX_QUESTION = 0x02;
        private const int MESSAGE_BOX_INFORMATION = 0x03;

        /// <summary>
        /// Timer interval, so one scan or auto-connect attempt ends 8000 ms after the timer is
        /// started.
        /// </summary>
        private const int SCAN_TIMEOUT = 8000; // ms

        /// <summary>
        /// The DropDownList style stops the user from typing into the combo box, so SelectedIndex
        /// is either -1 or the index of an added item, which is what _knownDevices is indexed by.
        /// </summary>
        public Form_BluetoothConnection()
        {

            InitializeComponent();
            setLanguage();
            comboBox_BTdevices.DropDownStyle = ComboBoxStyle.DropDownList;
            timer_scanTimeout.Interval = SCAN_TIMEOUT;
            timer_scanTimeout.Tick += new EventHandler(Timer_scanTimeout_Tick);
        }

        /// <summary>
        /// Ends a scan when the timer fires. It stops the watcher if it is still running, clears
        /// the state text if an auto-connect is still waiting (autoConnectEN is still true only
        /// when the saved device never appeared), and re-enables Scan. The connect button runs the
        /// same steps before it disconnects.
        /// </summary>
        private void Timer_scanTimeout_Tick (object sender, EventArgs e)
        {
            timer_scanTimeout.Stop();
            if (DeviceWatcherEN)
                deviceWatcher.Stop();
            DeviceWatcherEN = false;
            if (autoConnectEN)
                SetText(textBox_state, "");
            autoConnectEN = false;
            connecting = false;
            button_Enabled(button_scanBT, true);
        }

        /// <summary>
        /// Sets the captions and message strings for the language code stored in the settings. For
        /// any other code nothing is assigned: the designer captions remain and the string fields
        /// stay null, which C# string concatenation treats as empty. It runs both in the
        /// constructor and on Load.
        /// </summary>
        private void setLanguage()
        {
            switch (Properties.Settings.Default.Language)
            {
                case "CZ":
                    groupBox1.Text = "Připojení";
                    groupBox2.Text = "Stav";
                    LookingForDevice = "Vyhledávání zařízení...";
                    DeviceName = "Název";
                    ConnectionError = "Chyba při připojování!";
                    Connecting = "Připojování...";
                    SelectDevice = "Vyber zařízení!";
                    Connected = "Připojeno: ";
                    button_connectBT.Text = "Připojit";
                    button_scanBT.Text = "Vyhledat";
                    this.Text = "Bluetooth";
                    Connect = "Připojit";
                    Disconnect = "Odpojit";
                    Chyba = "Chyba";
                    Odpojit = "Nejprve odpojit sériový port!";
                    Varovani = "Varování";
                    ZnovuVyhledat = "Vyhledejte znovu zařízení";
                    break;
                case "EN":
                    groupBox1.Text = "Connection";
                    groupBox2.Text = "State";
                    LookingForDevice = "Looking for device...";
                    DeviceName = "Name";
                    ConnectionError = "Connection error!";
                    Connecting = "Connecting...";
                    SelectDevice = "Select device!";
                    Connected = "Connected: ";
                    button_connectBT.Text = "Connect";
                    button_scanBT.Text = "Scan";
                    this.Text = "Bluetooth";
                    Connect = "Connect";
                    Disconnect = "Disconnect";
                    Chyba = "Error";
                    Odpojit = "First disconnect the serial port!";
                    Varovani = "Warning";
                    ZnovuVyhledat = "Search for device again";
                    break;
                case "DE":
                    groupBox1.Text = "Verbindung";
                    groupBox2.Text = "Zustand";
                    LookingForDevice = "Auf der Suche nach einem Gerät...";
                    DeviceName = "Name";
                    ConnectionError = "Verbindungsfehler!";
                    Connecting = "Anschließen...";
                    SelectDevice = "Gerät auswählen!";
                    Connected = "In Verbindung gebracht: ";
                    button_connectBT.Text = "Verbinden";
                    button_scanBT.Text = "Suche";
                    this.Text = "Bluetooth";
                    Connect = "Verbinden";
                    Disconnect = "Trennen";
                    Chyba = "Fehler";
                    Odpojit = "Trennen Sie zuerst die serielle Schnittstelle!";
                    Varovani = "Warnung";
                    ZnovuVyhledat = "Gerät erneut suchen";
                    break;
                case "PL":
                    groupBox1.Text = "Połączenie";
                    groupBox2.Text = "Stan";
                    LookingForDevice = "Szukam urządzenia...";
                    DeviceName = "Nazwa";
                    ConnectionError = "Błąd połączenia!";
                    Connecting = "Złączony...";
                    SelectDevice = "Wybierz urządzenie!";
                    Connected = "Połączony: ";
                    button_connectBT.Text = "Połączyć";
                    button_scanBT.Text = "Szukaj";
                    this.Text = "Bluetooth";
                    Connect = "Połączyć";
                    Disconnect = "Odłączyć";
                    Chyba = "Błąd";
                    Odpojit = "Najpierw odłącz port szeregowy!";
                    Varovani = "Ostrzeżenie";
                    ZnovuVyhledat = "Wyszukaj urządzenie ponownie";
                    break;
                case "RJ":
                    groupBox1.Text = "Подключение";
                    groupBox2.Text = "государство";
                    LookingForDevice = "Ищу устройство...";
                    DeviceName = "имя";
                    ConnectionError = "Ошибка подключения!";
                    Connecting = "Подключение...";
                    SelectDevice = "Выберите устройство!";
                    Connected = "Связанный: ";
                    button_connectBT.Text = "Подключить";
                    button_scanBT.Text = "Поиск";
                    this.Text = "Bluetooth";
                    Connect = "Соединять";
                    Disconnect = "Разъединять";
                    Chyba = "Ошибка";
                    Odpojit = "Сначала отключите последовательный порт!";
                    Varovani = "Предупреждение";
                    ZnovuVyhledat = "Поиск устройства снова";
                    break;
            }
        }

        /// <summary>
        /// Scan stays disabled until the watcher reports enumeration completed, the watcher stops,
        /// or the timeout fires. reconnect is reset so that DeviceWatcher_Stopped does nothing
        /// beyond re-enabling the button.
        /// </summary>
        private void button_scanBT_Click(object sender, EventArgs e)
        {
            // clear comboBox
            clearDevices();
            button_Enabled(button_scanBT, false);
            StartBleDeviceWatcher();
            SetText(textBox_state, LookingForDevice);
            reconnect = false;
        }

        /// <summary>
        /// Starts a scan in auto-connect mode, in which DeviceWatcher_Added connects to the first
        /// reported device whose address text equals the BT_last_device setting. If no such device
        /// appears before the timeout, Timer_scanTimeout_Tick ends the attempt. The repeat flag is
        /// kept in reconnect for DeviceWatcher_Stopped.
        /// </summary>
        public void autoConnect (bool repeat)
        {
            Program.main.disconnectDB();
            autoConnectEN = true;
            clearDevices();
            button_Enabled(button_scanBT, false);
            StartBleDeviceWatcher();
            SetText(textBox_state, LookingForDevice);
            // The timer is started here and also inside StartBleDeviceWatcher.
            timer_scanTimeout.Start();
            reconnect = repeat;
        }

        private void StartBleDeviceWatcher()
        {
            // Additional properties we would like about the device.
            // Property strings are documented here https://msdn.microsoft.com/en-us/library/windows/desktop/ff521659(v=vs.85).aspx
            string[] requestedProperties = { "System.Devices.Aep.DeviceAddress", "System.Devices.Aep.IsConnected", "System.Devices.Aep.Bluetooth.Le.IsConnectable" };
            string aqsFilter;

            // Marks a scan as in progress; the timer tick and the connect button clear it again.
            connecting = true;

            // BT_Code: Example showing paired and non-paired
            aqsFilter = "(System.Devices.Aep.ProtocolId:=\"{bb7bb05e-5972-42b5-94fc-76eaa7084d49}\")";

            // A scan started while the last one still runs stops that watcher first.
            if (DeviceWatcherEN)
                deviceWatcher.Stop();
            // Creates an association-endpoint watcher limited by the protocol filter and asking
            // for the address and connection properties. The handlers are attached before Start,
            // so early events are not missed.
            deviceWatcher = DeviceInformation.CreateWatcher(aqsFilter, requestedProperties, DeviceInformationKind.AssociationEndpoint);
            deviceWatcher.Added += DeviceWatcher_Added;
            // BT_Code: Example showing how to discover device removed
            deviceWatcher.Removed += DeviceWatcher_Removed;

            // Subscribe for notification when the enumeration completed
            deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
            // Subscribe to be informed when the watcher is stopped
            deviceWatcher.Stopped += DeviceWatcher_Stopped;           

            // The lists are emptied after the old watcher is stopped. Outside auto-connect mode,
            // the sender check in DeviceWatcher_Added ignores events that still arrive from the
            // old watcher.
            clearDevices();
            deviceWatcher.Start();
            timer_scanTimeout.Start();
            DeviceWatcherEN = true;
        }

        /// <summary>
        /// Runs off the UI thread when a watcher stops, hence button_Enabled is used. When
        /// reconnect is set, it also sets Program.main.connected to true.
        /// </summary>
        private void DeviceWatcher_Stopped(DeviceWatcher sender, object args)
        {
            button_Enabled(button_scanBT, true);

            if (reconnect == true)
            {
                Program.main.connected = true;
            }
        }

        /// <summary>
        /// Removes a vanished device from both lists. The combo text is rebuilt exactly as
        /// DeviceWatcher_Added built it, because Items.Remove matches the item by its string.
        /// </summary>
        private void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfo)
        {
            // remove it from the list
            foreach (DeviceInformation devInfo in _knownDevices)
            {
                if (devInfo.Id == deviceInfo.Id)
                {
                    comboBox_RemoveItem(comboBox_BTdevices, (" MAC: " + convert_address(devInfo.Id.Substring(41))) + " | " + DeviceName + ": " + devInfo.Name);
                    _knownDevices.Remove(devInfo);
                    // Leaving the loop right after Remove is needed: continuing to enumerate a
                    // List that was just changed throws InvalidOperationException.
                    break;
                }
            }
        }

        /// <summary>
        /// The initial enumeration has finished, so Scan becomes usable again while the watcher
        /// keeps reporting changes until it is stopped.
        /// </summary>
        private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
        {
            button_Enabled(button_scanBT, true);
        }

        /// <summary>
        /// Handles each device the watcher reports. In auto-connect mode nothing is listed and only
        /// the saved device triggers ConnectDevice. Otherwise named devices go to the combo box and
        /// _knownDevices together, and unnamed ones go to UnknownDevices.
        /// </summary>
        private void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
        {           
            if (autoConnectEN == true)
            {
               // Compares the text after the first 41 characters of the Id, upper-cased by
               // convert_address, with the value ConnectDevice saved after an earlier successful
               // connection.
               if (convert_address(deviceInfo.Id.Substring(41)) == Properties.Settings.Default.BT_last_device)
                {
                    ConnectDevice(deviceInfo);
                    // Cleared after the call, so later Added events of this scan take the listing
                    // path below.
                    autoConnectEN = false;
                }
            }

            else
            {
                // Protect against race condition if the task runs after the app stopped the deviceWatcher.
                if (sender == deviceWatcher)
                {
                    // Make sure device isn't already present in the list.
                    if (_knownDevices.Contains(deviceInfo) == false)
                    {
                        if (deviceInfo.Name != string.Empty)
                        {
                            // If device has a friendly name display it immediately.
                            _knownDevices.Add(deviceInfo);
                            // Example: with DeviceName "Name" and a device named "Sensor", the
                            // item reads " MAC: <upper-cased Id tail> | Name: Sensor".
                            comboBox_AddItem(comboBox_BTdevices, (" MAC: " + convert_address(deviceInfo.Id.Substring(41))) + " | " + DeviceName + ": " + deviceInfo.Name);
                        }
                        else
                        {
                            // Add it to a list in case the name gets updated later.
                            UnknownDevices.Add(deviceInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Upper-cases the text character by character: any code above 96 is reduced by 32. So 'a'
        /// (97) becomes 'A' (65) and 'f' (102) becomes 'F' (70), while digits and ':' (58) stay
        /// unchanged. The whole converted string is returned.
        /// </summary>
        private String convert_address(String address)
        {
            char[] charArray = address.ToCharArray();

            String upperAddress = "";

            int charCode;
            for (int i = 0; i < charArray.Length; i++)
            {
                charCode = Convert.ToInt32(charArray[i]);

                if (charCode > 96)
                    charCode -= 32;
                upperAddress += ((char)charCode).ToString();
            }
            return upperAddress.Substring(0, upperAddress.Length);
        }

        #region set text

        private delegate void SetTextCallback(TextBox tbox, string text);

        /// <summary>
        /// Sets a text box from any thread. Off the UI thread it calls itself again through the
        /// form's Invoke, which blocks the caller until the UI thread has run it. Any exception,
        /// such as one from a form that is already disposed, is ignored, so a failed update is
        /// silent.
        /// </summary>
        private void SetText(TextBox tbox, string text)
        {
            try
            {
                if (tbox.InvokeRequired)
                {
                    SetTextCallback d = new SetTextCallback(SetText);
                    Invoke(d, new object[] { tbox, text });
                }
                else
                {
                    tbox.Text = text;
                }
            }
            catch
            {
                // ignored
            }
        }

        private delegate void buttonCallback(Button but, bool state);

        /// <summary>
        /// Same Invoke pattern as SetText, applied to a button's Enabled state.
        /// </summary>
        private void button_Enabled(Button but, bool state)
        {
            try
            {
                if (but.InvokeRequired)
                {
                    buttonCallback d = new buttonCallback(button_Enabled);
                    Invoke(d, new object[] { but , state });
                }
                else
                {
                    but.Enabled = state;
                }
            }
            catch
            {
                // ignored
            }
        }

        #endregion set text

        #region comboBox

        private delegate void comboBoxCallback(ComboBox cbox, string text);
        private delegate void comboBoxClearCallback(ComboBox cbox);

        /// <summary>
        /// Adds an item through the same Invoke pattern; its position must match the _knownDevices
        /// entry added with it.
        /// </summary>
        private void comboBox_AddItem(ComboBox cbox, string text)
        {
            try
            {
                if (cbox.InvokeRequired)
                {
                    comboBoxCallback d = new comboBoxCallback(comboBox_AddItem);
                    Invoke(d, new object[] { cbox, text });
                }
                else
                {
                    cbox.Items.Add(text);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Removes the item equal to the given text, through the same Invoke pattern.
        /// </summary>
        private void comboBox_RemoveItem(ComboBox cbox, string text)
        {
            try
            {
                if (cbox.InvokeRequired)
                {
                    comboBoxCallback d = new comboBoxCallback(comboBox_RemoveItem);
                    Invoke(d, new object[] { cbox, text });
                }
                else
                {
                    cbox.Items.Remove(text);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Sets the combo box text through the same Invoke pattern; clearDevices calls it with an
        /// empty string.
        /// </summary>
        private void comboBox_text(ComboBox cbox, string text)
        {
            try
            {
                if (cbox.InvokeRequired)
                {
                    comboBoxCallback d = new comboBoxCallback(comboBox_text);
                    Invoke(d, new object[] { cbox, text });
                }
                else
                {
                    cbox.Text = text;
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Removes all items through the same Invoke pattern; clearDevices is its only caller.
        /// </summary>
        private void comboBox_ClearItems(ComboBox cbox)
        {
            try
            {
                if (cbox.InvokeRequired)
                {
                    comboBoxClearCallback d = new comboBoxClearCallback(comboBox_ClearItems);
                    Invoke(d, new object[] { cbox });
                }
                else
                {
                    cbox.Items.Clear();
                }
            }
            catch
            {
                // ignored
            }
        }
        #endregion comboBox

        #region button

        private delegate void buttonTextCallback(Button but, string text);

        /// <summary>
        /// Sets a button caption; it switches the connect button between the Connect and Disconnect
        /// texts.
        /// </summary>
        private void button_SetText(Button but, string text)
        {
            try
            {
                if (but.InvokeRequired)
                {
                    buttonTextCallback d = new buttonTextCallback(button_SetText);
                    Invoke(d, new object[] { but, text });
                }
                else
                {
                    but.Text = text;
                }
            }
            catch
            {
                // ignored
            }
        }

        #endregion button

        /// <summary>
        /// The connect button acts on the current protocol. With Bluetooth active it cancels any
        /// scan and disconnects; with the serial port active it only shows an error; with no
        /// protocol it connects the selected device. Other com_protocol values have no case and do
        /// nothing.
        /// </summary>
        private void button_connectBT_Click(object sender, EventArgs e)
        {
            switch (Program.main.com_protocol)
            {
                case COM_PROTOCOL_BT:
                    Program.main.keyPressed = true;
                    // These steps repeat Timer_scanTimeout_Tick and also clear the list, so no
                    // scan or pending auto-connect survives the disconnect.
                    clearDevices();
                    timer_scanTimeout.Stop();
                    if (DeviceWatcherEN)
                        deviceWatcher.Stop();
                    DeviceWatcherEN = false;
                    if (autoConnectEN)
                        SetText(textBox_state, "");
                    autoConnectEN = false;
                    connecting = false;
                    button_Enabled(button_scanBT, true);
                    disconnect();
                    break;

                case COM_PROTOCOL_SERIAL:
                    Program.main.ShowErrorDialog(Chyba, Odpojit, MESSAGE_BOX_ERROR);
                    break;

                case COM_PROTOCOL_OFF:
                    try
                    {
                        // SelectedIndex is -1 when nothing is chosen; otherwise it indexes
                        // _knownDevices, which holds its entries in combo order.
                        if (comboBox_BTdevices.SelectedIndex != -1)
                        {
                            // The watcher is stopped first, so no further devices are added while
                            // the connection runs.
                            if (DeviceWatcherEN)
                                deviceWatcher.Stop();
                            DeviceWatcherEN = false;
                            connecting = true;
                            // ConnectDevice is async void, so this call returns at its first await
                            // and Connecting is shown at once. ConnectDevice later replaces that
                            // text with the result.
                            ConnectDevice(_knownDevices[comboBox_BTdevices.SelectedIndex]);
                            SetText(textBox_state, Connecting);
                        }
                        else
                        {
                            SetText(textBox_state, SelectDevice);
                        }
                    }
                    catch (Exception)
                    {
                        // If the lists and the combo box disagree, the index lookup throws; the
                        // user is told to search again and everything is emptied.
                        Program.main.ShowErrorDialog(Varovani, ZnovuVyhledat, MESSAGE_BOX_WARNING);
                        clearDevices();
                    }
                    break;
            }

        }

        /// <summary>
        /// Opens the device, looks for the service with the given UUID and its four
        /// characteristics, and then either marks the link as Bluetooth or rolls back through
        /// disconnect. The connect button and the BT icon stay disabled until one of these outcomes
        /// re-enables them. As async void it cannot be awaited, and exceptions it does not catch
        /// are not returned to its callers.
        /// </summary>
        private async void ConnectDevice(DeviceInformation deviceInfo)
        {
            Program.main.nacti_HW_klic(true);
            button_Enabled(button_connectBT, false);
            Program.main.BT_icon_EN(false);
            // Note: BluetoothLEDevice.FromIdAsync must be called from a UI thread because it may prompt for consent.
            // BT_Code: Initialize Bluetooth Device.
            bluetoothLeDevice = await BluetoothLEDevice.FromIdAsync(deviceInfo.Id);

            // BT_Code: Get all the services of the device, each represented by a GattDeviceService.
            // A device out of range or unpaired comes back null and has no services.
            GattDeviceServicesResult result = bluetoothLeDevice == null ? null : await bluetoothLeDevice.GetGattServicesAsync();

            // If the device or its service list cannot be read, everything is rolled back through
            // disconnect and the buttons are restored.
            if (result != null && result.Status == GattCommunicationStatus.Success)
            {
                // BT_Code: Get all the child characteristics of the UART service.
                services = result.Services;
                // Every service is checked. The string comparison works because Guid.ToString
                // gives lowercase, hyphenated digits, the same form as these literals.
                foreach (GattDeviceService service in services)
                {
                    if (service.Uuid.ToString().Equals("6e400001-b5a3-f393-e0a9-e50e24dcca9e"))
                    {
                        GattCharacteristicsResult charResult;

                        // A service whose characteristics fail with an exception is skipped. One
                        // that answers with a non-success status aborts the whole connection
                        // below.
                        try
                        {
                            charResult = await service.GetCharacteristicsAsync();
                        }
                        catch
                        {
                            continue;
                        }

                        if (charResult.Status == GattCommunicationStatus.Success)
                        {

                            characteristics = charResult.Characteristics;

                            // Each characteristic is matched against the four UUIDs; a later match
                            // replaces an earlier one in the same field.
                            foreach (GattCharacteristic characteristic in characteristics)
                            {
                                if (characteristic.Uuid.ToString().Equals("6e400002-b5a3-f393-e0a9-e50e24dcca9e"))
                                {
                                    characteristic_write = characteristic;
                                }
                                if (characteristic.Uuid.ToString().Equals("6e400003-b5a3-f393-e0a9-e50e24dcca9e"))
                                {
                                    characteristic_read_0 = characteristic;
                                }
                                if (characteristic.Uuid.ToString().Equals("6e400004-b5a3-f393-e0a9-e50e24dcca9e"))
                                {
                                    characteristic_read_1 = characteristic;
                                }
                                if (characteristic.Uuid.ToString().Equals("6e400005-b5a3-f393-e0a9-e50e24dcca9e"))
                                {
                                    characteristic_read_2 = characteristic;
                                }
                            }
                        }
                        else
                        {
                            SetText(textBox_state, ConnectionError);
                            button_Enabled(button_connectBT, true);
                            Program.main.BT_icon_EN(true);
                            disconnect();
                            return;
                        }
                    }
                }
            }
            else
            {
                SetText(textBox_state, ConnectionError);
                button_Enabled(button_connectBT, true);
                Program.main.BT_icon_EN(true);
                disconnect();
                return;
            }

            // Notifications are enabled and "Connected" is shown only when all four
            // characteristics were found; without them the connection is rolled back as above.
            if (characteristic_write != null && characteristic_read_0 != null && characteristic_read_1 != null && characteristic_read_2 != null)
            {
                // The three subscriptions are not awaited, so Connected is shown while the
                // descriptor writes may still run, and NotifyCharacteristic swallows any failure.
                NotifyCharacteristic(characteristic_read_0);
                NotifyCharacteristic(characteristic_read_1);
                NotifyCharacteristic(characteristic_read_2);
                characteristic_read_0.ValueChanged += Characteristic_ValueChanged_0;
                characteristic_read_1.ValueChanged += Characteristic_ValueChanged_1;
                characteristic_read_2.ValueChanged += Characteristic_ValueChanged_2;
                SetText(textBox_state, Connected + deviceInfo.Name);
            }
            else
            {
                SetText(textBox_state, ConnectionError);
                button_Enabled(button_connectBT, true);
                Program.main.BT_icon_EN(true);
                disconnect();
                return;
            }
            

            // From here on, the rest of the program sees Bluetooth as the active protocol, so the
            // next click on the connect button disconnects.
            Program.main.com_protocol = COM_PROTOCOL_BT;
            button_Enabled(button_connectBT, true);
            Program.main.BT_icon_EN(true);
            Program.main.toolStripStatusLabelConnection.Text = "Bluetooth";
            Program.main.toolStripStatusLabelConnection.Image = Properties.Resources.BT;
            // Saves the upper-cased Id tail that autoConnect later compares in
            // DeviceWatcher_Added, along with the protocol.
            Properties.Settings.Default.BT_last_device = convert_address(deviceInfo.Id.Substring(41));
            Properties.Settings.Default.last_protocol = COM_PROTOCOL_BT;
            button_SetText(button_connectBT, Disconnect);
            BTconnected = true;
            connecting = false;

        }

        /// <summary>
        /// Asks the device to send notifications for one characteristic by writing its client
        /// configuration descriptor; any exception is swallowed.
        /// </summary>
        private async void NotifyCharacteristic(GattCharacteristic characteristic)
        {
            try
            {

                await characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
            }
            catch { }
        }

        /// <summary>
        /// Notification handler for the first read characteristic, run off the UI thread. It copies
        /// at most 244 bytes of the value into slot 0 of InputData (bytes 0 to 243), then lets
        /// Process_data check whether a frame is complete. A shorter packet leaves the rest of the
        /// slot as it was.
        /// </summary>
        private void Characteristic_ValueChanged_0(GattCharacteristic sender,
                                          GattValueChangedEventArgs args)
        {
            DataReader dataReader;
            byte[] data;

            dataReader = DataReader.FromBuffer(args.CharacteristicValue);
            data = new byte[dataReader.UnconsumedBufferLength];
            dataReader.ReadBytes(data);

            for (int i = 0; i < BT_PACKET_LENGTH && i < data.Length; i++)
            {
                InputData[i] = data[i];
            }
            data_ready[0] = true;
            Process_data();
        }

        /// <summary>
        /// Same as the slot 0 handler, but it fills slot 1, bytes 244 to 487.
        /// </summary>
        private void Characteristic_ValueChanged_1(GattCharacteristic sender,
                                          GattValueChangedEventArgs args)
        {
            DataReader dataReader;
            byte[] data;

            dataReader = DataReader.FromBuffer(args.CharacteristicValue);
            data = new byte[dataReader.UnconsumedBufferLength];
            dataReader.ReadBytes(data);

            for (int i = 0; i < BT_PACKET_LENGTH && i < data.Length; i++)
            {
                InputData[i + BT_PACKET_LENGTH] = data[i];
            }
            data_ready[1] = true;
            Process_data();
        }

        /// <summary>
        /// Same as the slot 0 handler, but it fills slot 2, bytes 488 to 731; bytes 732 to 735 are
        /// not written by these handlers.
        /// </summary>
        private void Characteristic_ValueChanged_2(GattCharacteristic sender,
                                          GattValueChangedEventArgs args)
        {
            DataReader dataReader;
            byte[] data;

            dataReader = DataReader.FromBuffer(args.CharacteristicValue);
            data = new byte[dataReader.UnconsumedBufferLength];

            dataReader.ReadBytes(data);

            for (int i = 0; i < BT_PACKET_LENGTH && i < data.Length; i++)
            {
                InputData[i + (2 * BT_PACKET_LENGTH)] = data[i];
            }
            data_ready[2] = true;
            Process_data();
        }

        /// <summary>
        /// Reads the frame length from characters 3 to 6 of the buffer as four hex digits, then
        /// waits until the slots covering length + 9 characters have arrived. For example, "0010"
        /// gives 16, and 25 &lt; 244, so slot 0 alone is enough. "00F0" gives 240, and 249 is at
        /// least 244 but below 488, so slots 0 and 1 are needed. A frame of 732 characters or more
        /// (length 723 or above) is not passed on.
        /// </summary>
        private void Process_data()
        {
            int length;
            // When those four characters are not hex digits, the method returns and any ready
            // flags stay set.
            if (!int.TryParse(Encoding.ASCII.GetString(InputData).Substring(3, 4), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out length) || length < 0)
            {
                return;
            }

            // The branches are checked in order. A frame too long for the slots that are ready
            // falls through to the final return and waits for the next packet, keeping its flags.
            if ((length + 9) < BT_PACKET_LENGTH && data_ready[0])
            {
                data_ready[0] = false;
            }
            else if ((length + 9) < (2 * BT_PACKET_LENGTH) && data_ready[0] && data_ready[1])
            {
                data_ready[0] = false;
                data_ready[1] = false;
            }
            else if ((length + 9) < (3 * BT_PACKET_LENGTH) && data_ready[0] && data_ready[1] && data_ready[2])
            {
                data_ready[0] = false;
                data_ready[1] = false;
                data_ready[2] = false;
            }
            else
            {
                return;
            }

            string frame;
            // The whole buffer is decoded as ASCII, so any byte above 127 becomes '?', and the
            // frame is the first length + 9 characters.
            frame = Encoding.ASCII.GetString(InputData).Substring(0, (length + 9));

            // DataRX changes the grids and labels; Mono's controls may only be changed on the UI
            // thread, and this one is the link's. The answer is in, so no timeout counts while the
            // UI thread is busy; the next send restarts the timer, or this Start if none was sent.
            Program.main.Timeout_disabled();
            // Invoke blocks the notification thread until DataRX returns, so Timeout_enabled runs
            // only after the frame has been handled.
            Program.main.Invoke(new MethodInvoker(() => Program.main.DataRX(frame)));
            Program.main.Timeout_enabled();
        }

        /// <summary>
        /// Sends a command as ASCII bytes (any non-ASCII character becomes '?') in one write to the
        /// write characteristic. Without a connection characteristic_write is null: the call throws
        /// inside the try and the exception is swallowed, so nothing is sent and the caller is not
        /// told. As async void, it returns before the write completes.
        /// </summary>
        public async void WriteCharacteristic(string cmd)
        {

            var writer = new DataWriter();
            var data = Encoding.ASCII.GetBytes(cmd);
            writer.WriteBytes(data);

            try
            {
                await characteristic_write.WriteValueAsync(writer.DetachBuffer());
            }
            catch { }
        }

        /// <summary>
        /// Turns off notifications on the three read characteristics, disposes the services and the
        /// device, resets the characteristic fields and the flags, and informs Program.main through
        /// DisconnectBT. Each step has its own try, so a null or failing characteristic does not
        /// stop the others. When a device is open, the method returns to its caller at the first
        /// await and the rest runs later.
        /// </summary>
        public async void disconnect()
        {
            if (bluetoothLeDevice != null)
            {
                try
                {
                    await characteristic_read_0.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
                }
                catch { }
                try
                {
                    await characteristic_read_1.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
                }
                catch { }
                try
                {
                    await characteristic_read_2.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.None);
                }
                catch { }
                try
                {
                    // The services are disposed before the device that owns them; a device whose
                    // services were never read has none.
                    foreach (GattDeviceService service in services ?? new List<GattDeviceService>())
                    {
                        service.Dispose();
                    }
                    bluetoothLeDevice.Dispose();
                    GC.Collect();
                }
                catch { }

            }
            // The next device is checked for its own characteristics, not this one's.
            characteristic_write = characteristic_read_0 = characteristic_read_1 = characteristic_read_2 = null;
            SetText(textBox_state, DeviceName + ": " + DeviceName);
            Program.main.DisconnectBT();
            BTconnected = false;
            connecting = false;
        }

        /// <summary>
        /// Each time the form loads, the button caption follows the active protocol, the device
        /// list starts empty, and both buttons and the BT icon are enabled.
        /// </summary>
        private void Form_BluetoothConnection_Load(object sender, EventArgs e)
        {
            setLanguage();
            if (Program.main.com_protocol == COM_PROTOCOL_BT)
            {
                button_SetText(button_connectBT, Disconnect);
            }
            else
            {
                button_SetText(button_connectBT, Connect);
            }
            clearDevices();
            button_Enabled(button_connectBT, true);
            Program.main.BT_icon_EN(true);
            button_Enabled(button_scanBT, true);
        }

        /// <summary>
        /// Empties the combo box and both device lists together, which keeps the combo indices and
        /// _knownDevices aligned.
        /// </summary>
        private void clearDevices()
        {
            comboBox_ClearItems(comboBox_BTdevices);
            comboBox_text(comboBox_BTdevices, "");
            _knownDevices.Clear();
            UnknownDevices.Clear();
        }
    }
}
