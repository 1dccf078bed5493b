/*
 * A small window lets the user pick a serial port, open it with fixed settings and pass incoming
 * text to the main form. A click on the button checks Program.main.com_protocol and then refuses
 * while Bluetooth is active, closes the port, or calls connect. A successful connect updates the
 * status strip and marks the serial protocol as active. Received text resets an error counter and
 * goes to Program.main.DataRX. Errors are counted on the UI thread, and the port is closed after
 * six of them with no data in between. The chosen port name is saved to settings on every change
 * and selected again on Load.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace FenviRa
{
    public class Form_SerialConnection : Form
    {
       /// <summary>
       /// Localized texts filled by SetLanguage, which Load calls; until then they are null, and
       /// connect writes them into the controls as they are.
       /// </summary>
       string labelConnected;
       string labelNotConnected;
       string labelAccessDenied;
       string buttonConnect;
       string buttonDisconnect;
       string error;
       string notAvailable;
       /// <summary>
       /// Holds the message shown when the button is clicked while Bluetooth is the active
       /// protocol.
       /// </summary>
       string Odpojit;
       
        // zvoleny protokol
        const int COM_PROTOCOL_OFF = 0;
        /// <summary>
        /// Compared with Program.main.com_protocol and also written to the last_protocol setting.
        /// </summary>
        const int COM_PROTOCOL_SERIAL = 1;
        const int COM_PROTOCOL_BT = 2;

        // cislo okna MessageBoxu pro dialogova okna
        const int MESSAGE_BOX_ERROR = 0;
        /// <summary>
        /// Passed as the third argument of ShowErrorDialog; only MESSAGE_BOX_ERROR is used in this
        /// class.
        /// </summary>
        const int MESSAGE_BOX_WARNING = 1;
        const int MESSAGE_BOX_QUESTION = 2;
        const int MESSAGE_BOX_INFORMATION = 3;

        private GroupBox groupBox1;
        private ComboBox comboBox_connection;
        public Label label_connection;
        public Button button_connection;

        // seriový port 
        public System.IO.Ports.SerialPort serialPort1 = new System.IO.Ports.SerialPort();

        // filtr chybového příjmu dat
        int error_filter = 0;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the controls only; their language-specific texts are applied later, in Load.
        /// </summary>
        public Form_SerialConnection()
        {
            // inicializace
            InitializeComponent();
        }

        private void SetLanguage()
        {

            // The recognised values are "CZ", "EN", "DE", "PL" and "RJ"; any other value leaves
            // the string fields null and the designer texts in place.
            switch (Properties.Settings.Default.Language)
            {
                case "CZ":
                    groupBox1.Text = "Připojení";
                    labelAccessDenied = "Přístup zamítnut!";
                    labelConnected = "Připojeno";
                    labelNotConnected = "Nepřipojeno";
                    buttonConnect = "Připojit";
                    buttonDisconnect = "Odpojit";
                    this.Text = "Sériový port";
                    error = "Chyba";
                    notAvailable = "Zvolený COM port není dostupný!";
                    Odpojit = "Nejprve odpojit Bluetooth!";
                    break;

                case "EN":
                    groupBox1.Text = "Connection";
                    labelAccessDenied = "Access denied!";
                    labelConnected = "Connected";
                    labelNotConnected = "Not connected";
                    buttonConnect = "Connect";
                    buttonDisconnect = "Disconnect";
                    this.Text = "Serial port";
                    error = "Error";
                    notAvailable = "Selected COM port is not available!";
                    Odpojit = "First disconnect the Bluetooth!";
                    break;

                case "DE":
                    groupBox1.Text = "Verbindung";
                    labelAccessDenied = "Zugriff abgelehnt!";
                    labelConnected = "In Verbindung gebracht";
                    labelNotConnected = "Nicht verbunden";
                    buttonConnect = "Verbinden";
                    buttonDisconnect = "Trennen";
                    this.Text = "Serielle Schnittstelle";
                    error = "Error";
                    notAvailable = "Der ausgewählte COM-Port ist nicht verfügbar!";
                    Odpojit = "Trennen Sie zuerst Bluetooth!";
                    break;

                case "PL":
                    groupBox1.Text = "Połączenie";
                    labelAccessDenied = "Brak dostępu!";
                    labelConnected = "Połączony";
                    labelNotConnected = "Nie połączony";
                    buttonConnect = "Połączyć";
                    buttonDisconnect = "Rozłączyć się";
                    this.Text = "Port szeregowy";
                    error = "Błąd";
                    notAvailable = "Wybrany port COM jest niedostępny!";
                    Odpojit = "Najpierw odłącz Bluetooth!";
                    break;

                case "RJ":
                    groupBox1.Text = "Подключение";
                    labelAccessDenied = "Доступ запрещен!";
                    labelConnected = "Связанный";
                    labelNotConnected = "Нет соединения";
                    buttonConnect = "Подключить";
                    buttonDisconnect = "Отключить";
                    this.Text = "Серийный порт";
                    error = "Ошибка";
                    notAvailable = "Выбранный COM-порт недоступен!";
                    Odpojit = "Сначала отключите Bluetooth!";
                    break;
            }

        }

        // odpojeni nebo pripojeni seriového portu 
        private void button_connection_Click(object sender, EventArgs e)
        {
            switch (Program.main.com_protocol)
            {
                case COM_PROTOCOL_BT: // pokud je připojeno přes bluetooth
                    // With Bluetooth active only the dialog appears; the serial port and its
                    // labels are not touched.
                    Program.main.ShowErrorDialog(error, Odpojit, MESSAGE_BOX_ERROR);
                    break;

                case COM_PROTOCOL_SERIAL:// pokud je připojeno přes seriový port

                    // keyPressed is set to true here, the opposite of the false that a successful
                    // connect writes.
                    Program.main.keyPressed = true;

                    // odpojit protokol
                    System.Threading.Thread closeSerialPort = new System.Threading.Thread(CloseSerial);
                    // Close runs on its own thread, so the click returns at once and the labels
                    // below change before the port has actually closed.
                    closeSerialPort.Start();

                    button_connection.Text = buttonConnect;
                    label_connection.Text = labelNotConnected;
                    Program.main.toolStripStatusLabelConnection.Text = "Offline";
                    Program.main.toolStripStatusLabelConnection.Image = global::FenviRa.Properties.Resources.cross;

                    break;

                case COM_PROTOCOL_OFF:////pokud nic není připojeno

                    // Connects only when the port is closed, then closes the window if the port
                    // ended up open; on failure the window stays up and shows the reason in the
                    // label.
                    if (!serialPort1.IsOpen)
                    {
                        connect(comboBox_connection.Text, false);
                    }

                    if (serialPort1.IsOpen)
                    {
                        Close();
                    }

                    break;
            }
        }

        //odpojit
        private void CloseSerial()
        {
            serialPort1.Close();
        }


        //připojit
        public void connect(string port, bool repeat)
        {
            // odpojeni od databaze 
            Program.main.disconnectDB();
            // These two calls on the main form run on every connect, even when the port is already
            // open or does not exist.
            Program.main.nacti_HW_klic(true);

            try
            {
                if (!serialPort1.IsOpen)
                {
                    // Fixed line settings are 115200 baud, 8 data bits, no parity, one stop bit
                    // and no handshake. ReadTimeout is set twice, so its effective value is the
                    // 200 ms set further down.
                    serialPort1.BaudRate = 115200;
                    serialPort1.DataBits = 8;
                    serialPort1.DiscardNull = false;
                    serialPort1.DtrEnable = false;
                    serialPort1.Handshake = System.IO.Ports.Handshake.None;
                    serialPort1.Parity = System.IO.Ports.Parity.None;
                    serialPort1.ParityReplace = 63;
                    serialPort1.ReadBufferSize = 65536;
                    serialPort1.ReadTimeout = -1;
                    serialPort1.ReceivedBytesThreshold = 1;
                    serialPort1.RtsEnable = false;
                    serialPort1.StopBits = System.IO.Ports.StopBits.One;
                    serialPort1.WriteBufferSize = 2048;
                    serialPort1.WriteTimeout = 200;
                    serialPort1.ReadTimeout = 200;
                    // A connect after a disconnect subscribes again, so the handlers are taken off
                    // first and each chunk and error arrives once.
                    serialPort1.DataReceived -= serialPort1_DataReceived;
                    serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(serialPort1_DataReceived);
                    serialPort1.PortName = port;
                    serialPort1.ErrorReceived -= SerialPort1_ErrorReceived;
                    serialPort1.ErrorReceived += SerialPort1_ErrorReceived;

                    // test existence portu 
                    bool exists = System.IO.Ports.SerialPort.GetPortNames().Any(x => string.Compare(x, serialPort1.PortName, true) == 0);

                    if (exists)
                    {
                        // Open can throw, for example when another program holds the port; the
                        // catch below then shows the access-denied text.
                        serialPort1.Open();

                        // Drops bytes left in the driver buffers, so the first DataReceived
                        // carries only data that arrived after the connect.
                        serialPort1.DiscardOutBuffer();
                        serialPort1.DiscardInBuffer();

                        label_connection.Text = labelConnected;
                        button_connection.Text = buttonDisconnect;

                        // Shows the saved COM_port setting, not the port argument; when connect is
                        // called from the button these are the same, because TextChanged saves the
                        // combo text.
                        Program.main.toolStripStatusLabelConnection.Text = global::FenviRa.Properties.Settings.Default.COM_port;
                        Program.main.toolStripStatusLabelConnection.Image = global::FenviRa.Properties.Resources.connected;

                        Program.main.keyPressed = false;
                        Program.main.uploadParametresIntoDeviceToolStripMenuItem.Enabled = false;
                        Program.main.com_protocol = COM_PROTOCOL_SERIAL;

                        // Written to disk by the next Settings.Save call, such as the one in
                        // comboBox_connection_TextChanged.
                        Properties.Settings.Default.last_protocol = COM_PROTOCOL_SERIAL;
                    }
                    else
                    {
                        label_connection.Text = labelNotConnected;
                        Program.main.toolStripStatusLabelConnection.Text = "Offline";
                        Program.main.toolStripStatusLabelConnection.Image = global::FenviRa.Properties.Resources.cross;

                        serialPort1.Close();
                    }
                }

                // Only a caller passing repeat = true reaches this, and only when the port stayed
                // closed; the button always passes false.
                if (repeat && !serialPort1.IsOpen)
                {
                    Program.main.connected = true;
                }
            }
            catch (Exception)
            {
                // Any exception during setup or Open ends here; the button text and com_protocol
                // keep their previous values.
                label_connection.Text = labelAccessDenied;
                Program.main.toolStripStatusLabelConnection.Text = "Offline";
                Program.main.toolStripStatusLabelConnection.Image = global::FenviRa.Properties.Resources.cross;
            }
        }

        private void SerialPort1_ErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e)
        {
            // The port raises this on its own thread; the count and the controls are handled on
            // the UI thread.
            if (Program.main.InvokeRequired)
            {
                // Re-enters this method on the UI thread with the same arguments; there
                // InvokeRequired is false, so the counting below runs.
                Program.main.BeginInvoke(new MethodInvoker(() => SerialPort1_ErrorReceived(sender, e)));
                return;
            }
            // zvedni error filter
            error_filter++;

            // The counter goes 1, 2 and so on and closes the port on the sixth error in a row; a
            // DataReceived in between resets it to 0.
            if (error_filter > 5)
            {
                serialPort1.Close();
                button_connection.Text = buttonConnect;
                label_connection.Text = labelNotConnected;
                Program.main.toolStripStatusLabelConnection.Text = "Offline";
                Program.main.toolStripStatusLabelConnection.Image = global::FenviRa.Properties.Resources.cross;
                Program.main.com_protocol = COM_PROTOCOL_OFF;
            }
        }

        // vyhledani komunikacniho portu
        private void comboBox_connection_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // The chosen port stays selected and saved if it is still listed, even when the
                // list is closed without a choice.
                string port = comboBox_connection.Text;
                // Clearing the list empties the selection and the text. If the saved port is no
                // longer listed, nothing is selected afterwards and an empty name is saved.
                comboBox_connection.Items.Clear();
                comboBox_connection.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
                comboBox_connection.SelectedItem = port;
                comboBox_connection_TextChanged(sender, e);
            }
            catch (Exception)
            {

            }
        }


        // příchozí data
        public void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // Unlike the error handler, this one does not move to the UI thread, so
            // Program.main.DataRX runs on the port's event thread.
            if (serialPort1.IsOpen)
            {
                error_filter = 0;
                // ReadExisting returns whatever text is buffered at the moment, so one message
                // from the device can arrive split across several calls.
                string data = serialPort1.ReadExisting();

                Program.main.DataRX(data);
            }
        }

        private void Form_SerialConnection_Load(object sender, EventArgs e)
        {

            // Must run first, because the label and button texts below come from the fields it
            // fills.
            SetLanguage();

            // kontrola stavu připojení a nastavení prvků formulare
            if (serialPort1.IsOpen)
            {
                // serialPort1 belongs to this form instance, so when the form is shown again it
                // reflects a connection that is still open.
                label_connection.Text = labelConnected;
                button_connection.Text = buttonDisconnect;
            }
            else
            {
                label_connection.Text = labelNotConnected;
                button_connection.Text = buttonConnect;
            }

            // nalezeni komunikačních portu v systemu
            try
            {
                comboBox_connection.Items.Clear();
                comboBox_connection.Items.AddRange(System.IO.Ports.SerialPort.GetPortNames());
            }
            catch (Exception)
            {

            }

            // vybrani posledniho komunikacniho portu
            bool selected = false;
            for (int i = 0; i < comboBox_connection.Items.Count; i++)
            {
                // Equals compares with case, unlike the check in connect; there is no break, so if
                // several items match, the last one is selected.
                if (comboBox_connection.Items[i].Equals(global::FenviRa.Properties.Settings.Default.COM_port))
                {
                    // Selecting an item raises TextChanged, which saves the same port name back to
                    // settings.
                    comboBox_connection.SelectedItem = comboBox_connection.Items[i];
                    selected = true;
                }
            }
            // Falls back to the first listed port; with no ports on the system nothing is selected
            // and the text stays empty.
            if ((!selected) && (comboBox_connection.Items.Count > 0))
            {
                comboBox_connection.SelectedIndex = 0;
            }
        }

        private void comboBox_connection_TextChanged(object sender, EventArgs e)
        {
            // ulozeni komunikačního portu při jeho změně
            global::FenviRa.Properties.Settings.Default.COM_port = comboBox_connection.Text;
            // Saves on every text change, including the empty text that appears while the list is
            // being refilled.
            global::FenviRa.Properties.Settings.Default.Save();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when it exists, then lets the base form release its
            // own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the group box, label, button and combo box and connects their Click,
        /// TextChanged and MouseDown handlers, plus the form's Load handler. DropDownList means the
        /// port text can only come from a listed item. The window stays on top and opens centred on
        /// its parent.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_SerialConnection));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label_connection = new System.Windows.Forms.Label();
            this.button_connection = new System.Windows.Forms.Button();
            this.comboBox_connection = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label_connection);
            this.groupBox1.Controls.Add(this.button_connection);
            this.groupBox1.Controls.Add(this.comboBox_connection);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(293, 54);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // label_connection
            // 
            this.label_connection.AutoSize = true;
            this.label_connection.Location = new System.Drawing.Point(184, 22);
            this.label_connection.Name = "label_connection";
            this.label_connection.Size = new System.Drawing.Size(78, 13);
            this.label_connection.TabIndex = 2;
            this.label_connection.Text = "Not connected";
            // 
            // button_connection
            // 
            this.button_connection.Location = new System.Drawing.Point(103, 17);
            this.button_connection.Name = "button_connection";
            this.button_connection.Size = new System.Drawing.Size(75, 23);
            this.button_connection.TabIndex = 1;
            this.button_connection.Text = "Connect";
            this.button_connection.UseVisualStyleBackColor = true;
            this.button_connection.Click += new System.EventHandler(this.button_connection_Click);
            // 
            // comboBox_connection
            // 
            this.comboBox_connection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_connection.FormattingEnabled = true;
            this.comboBox_connection.Location = new System.Drawing.Point(6, 19);
            this.comboBox_connection.Name = "comboBox_connection";
            this.comboBox_connection.Size = new System.Drawing.Size(91, 21);
            this.comboBox_connection.TabIndex = 0;
            this.comboBox_connection.TextChanged += new System.EventHandler(this.comboBox_connection_TextChanged);
            this.comboBox_connection.MouseDown += new System.Windows.Forms.MouseEventHandler(this.comboBox_connection_MouseDown);
            // 
            // Form_SerialConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(313, 75);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_SerialConnection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Serial Port";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Form_SerialConnection_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
