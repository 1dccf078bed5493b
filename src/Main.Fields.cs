/*
 * Holds the shared state of the main form. CMD describes one read command of a table row, with its
 * source, mask, offset, timeouts and read rate. The int constants and the enums give the link type
 * and the state of communication. The lists, flags, counters, timers and dialogs that the form's
 * other parts read and write are set up here with their starting values. The constructor builds
 * the controls before it applies the saved language, and DisconnectBT switches the link to offline
 * and shows this on the status bar.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FenviRa.Properties;

namespace FenviRa
{
    /// <summary>
    /// One read command of a table row: addresses, mask, offset, timeouts and read rate.
    /// </summary>
    public class CMD
    {
        public string readCMD;
        public string writeCMD;
        public string source;
        public string mask;
        public string offset;
        public int row;
        public int TimeoutRead;
        public int TimeoutWrite;
        public char ReadFrequency;
    }

    public partial class Main : Form
    {
        /// <summary>
        /// These three values match the order of the COM enum (0, 1, 2), so com_protocol can be
        /// compared with either the constants or a cast enum value.
        /// </summary>
        private const int COM_PROT_OFFLINE = 0;
        private const int COM_PROT_SERIAL = 1;
        private const int COM_PROT_BLUETOOTH = 2;
        private const int WRITE_MAX_MESSAGE_COUNT = 30;
        private const int SERIAL_TIMEOUT = 200;
        // Date and key of the last change, read back at 6503 and 6504.
        private const string SID_datum = "6603";
        private const string SID_klic = "6604";

        private enum COM { PROT_OFFLINE, PROT_SERIAL, PROT_BLUETOOTH }
        /// <summary>
        /// The explicit numbers matter because com_status stores the state as a plain int cast from
        /// this enum; renumbering a member changes what stored values mean.
        /// </summary>
        private enum STAV_KOM
        {
            STAV_OFFLINE = 0,
            STAV_INICIALIZACE = 1,
            STAV_CTENI_PRAV_DB = 2,
            STAV_ZAPIS_PRAV = 3,
            STAV_ULOZENI_NA_DEVICE = 4,
            STAV_NAHRAVANI_PRAV_Z_DB = 5,
            STAV_CTENI_Z_DEVICE = 6
        }

        // HASP login data; no vendor code ships.
        private string vendor_code = "";
        private string scope = "";
        private string queryFormat = "";

        /// <summary>
        /// The arrays below have fixed sizes set here (63 labels, 20 forms, 20 key values, 20
        /// changed-parameter entries); an index past the end throws, so any change in size has to
        /// be made here.
        /// </summary>
        public string[] labels = new string[63];
        public Form[] Form_table = new Form[20];
        public List<DataTable> DBs = new List<DataTable>();
        /// <summary>
        /// The arrays start empty rather than null, so their Length can be read safely before any
        /// database is loaded.
        /// </summary>
        public string[] databases = new string[0];
        public string[] databases_ = new string[0];
        public MDB_reader MDB_Reader;
        public string[] SWkeyValues = new string[20];
        public string[] paramsChanged_global = new string[20];

        private List<CMD> cmd = new List<CMD>();
        private List<string> UploadParams = new List<string>();
        private List<int> UploadParams_timeout_collection = new List<int>();
        private List<string> saveCMD = new List<string>();
        private List<int> saveCMD_timeout_collection = new List<int>();
        private List<string> zalohaCMD = new List<string>();
        private List<int> zaloha_timeout_collection = new List<int>();
        private List<string> writeDataFIFO = new List<string>();
        /// <summary>
        /// ObservableCollection raises CollectionChanged on every add or remove, so code can react
        /// to each index as it is received.
        /// </summary>
        private ObservableCollection<int> receivedIndex_collection = new ObservableCollection<int>();
        private int[] receivedIndex = new int[8];
        public string[] zalohaReceived = new string[0];
        private string[] saveDataReceived;
        private string[] loadData;
        /// <summary>
        /// A single byte 0x1B, the ASCII escape character, kept as an array so it can be passed
        /// straight to a byte-array write.
        /// </summary>
        private byte[] ESC = { 0x1B };

        /// <summary>
        /// The form starts with no link and in the offline state; both values are ints, so they are
        /// set through the constant and through a cast of the enum.
        /// </summary>
        public int com_protocol = COM_PROT_OFFLINE;
        public int com_status = (int)STAV_KOM.STAV_OFFLINE;
        public bool connected;
        public bool keyPressed;
        public bool rawData;
        public bool setSWkeyEN;
        public bool SWkey_EN;
        public bool SWkeyActive;
        public int SWkeyLevel;
        public bool levelDialogResultOK;
        public bool ZobrazitZalohu;
        public int user;

        /// <summary>
        /// dataReceived starts true and SaveSettingsEN starts true; every other flag below starts
        /// false.
        /// </summary>
        private bool dataReceived = true;
        private bool SaveSettingsEN = true;
        private bool CascadeEN;
        private bool HorizontalEN;
        private bool VerticalEN;
        private bool SaveLockEN;
        private bool SetMode_EN;
        private bool LoadParamReq;
        private bool baudRateOK;
        private bool crc_found;
        private bool endSave;
        private bool endZaloha;
        private bool measureTime;
        private bool readZalohaReq;
        private bool saveParamsReq;
        private bool uploadParamsReq;
        private bool writeDataReq;
        private bool terminalEN;
        private bool terminal_saveEN;

        /// <summary>
        /// The only counter with a starting value other than zero.
        /// </summary>
        private int timeoutMessagesCount = 10;
        private int notResponseCounter;
        private int BT_errorCounter;
        private int CMDcounter;
        private int CMDcounter_lastValue;
        private int activeWindow;
        private int button_state;
        private int lastOne;
        private int lastZero;
        private int saveCounter;
        private int saveLastIndex;
        private int uploadParamsCounter;
        private int zalohaCounter;
        private int zalohaLastIndex;
        private int writeDataMessageCounter;
        private int writeDelay_counter;
        private int write_counter;
        private int timeout_pom;
        private int param_crc_value;
        private DateTime StartTime;

        private string CUnumber = "";
        private string CUnumber_SID;
        private string load_CU_number = "";
        private string load_DB_version;
        private string load_proc_ID;
        private string lastDatabase = "";
        private string loadData_deviceVersion = "";
        private string DB_upload_memory;
        private string upload_data_DB;
        private string s_pom = "";
        private string stavovaZprava_read = "";
        private string stavovaZprava_texty = "";
        private string param_crc_sid = "";
        private string setMode_name;
        private string setMode_read;
        private string setMode_write;
        private string responseSID;
        private string debug;

        // Close cross of the tab headers and where it is drawn and hit.
        private Image CloseImage;
        /// <summary>
        /// Both points are offsets inside a tab header's rectangle: one tells where the close image
        /// is drawn, and the other tells where a click counts as a hit on it.
        /// </summary>
        private Point _imageLocation = new Point(15, 5);
        private Point _imgHitArea = new Point(13, 2);

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless a SynchronizingObject
        /// is set, so its handlers must not touch controls directly.
        /// </summary>
        private System.Timers.Timer SendData = new System.Timers.Timer();
        private System.Timers.Timer TimerTimeout = new System.Timers.Timer();
        private System.Timers.Timer TimerCheckKey = new System.Timers.Timer();
        private System.Timers.Timer TimerTimeoutReq = new System.Timers.Timer();

        /// <summary>
        /// These dialogs are created once, together with the form, and reused each time they are
        /// shown; BluetoothConnection is left null here.
        /// </summary>
        private Form_SerialConnection SerialConnection = new Form_SerialConnection();
        private Form_BluetoothConnection BluetoothConnection;
        public Form_ProgressBar ProgressBarDialog = new Form_ProgressBar();
        private Form_About form_About = new Form_About();
        private Form_SWkeyLevel SWkeyLevelDialog = new Form_SWkeyLevel();
        private Form_SWkey SWkey_dialog = new Form_SWkey();

        public Main()
        {
            // The controls must exist before the saved language is applied.
            InitializeComponent();
            setLanguage(Settings.Default.Language);
        }

        /// <summary>
        /// Called when the Bluetooth link is closed: the next SendData_Tick runs OnDisconnect.
        /// </summary>
        public void DisconnectBT()
        {
            // Only the protocol and the status label change here; the connection flags and the
            // counters keep their values.
            com_protocol = COM_PROT_OFFLINE;
            ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelConnection, "Offline");
            ToolStripStatusLabel_Imaage(statusStrip1, toolStripStatusLabelConnection, Resources.cross);
        }
    }
}
