using System;

namespace FenviRa
{
    public partial class Main : System.Windows.Forms.Form
    {
        private void zobrazitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            if (this.com_protocol != COM_PROT_OFFLINE)
            {
                if (com_status == (int)STAV_KOM.STAV_CTENI_PRAV_DB)
                {
                    if (zobrazitToolStripMenuItem.Image != null)
                    {
                        for (int i = 0; i < Form_table.Length; i++)
                        {
                            if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                            {
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[6].Visible = false;
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[7].Visible = false;
                                ((Form_Table)Form_table[i]).update_gui_EN(false);
                            }
                                
                        }
                        ZobrazitZalohu = false;
                        zobrazitToolStripMenuItem.Image = null;
                    }
                    else
                    {
                        for (int i = 0; i < Form_table.Length; i++)
                        {
                            if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                            {
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[6].Visible = true;
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[7].Visible = true;
                                ((Form_Table)Form_table[i]).update_gui_EN(true);
                            }

                        }
                        ZobrazitZalohu = true;
                        zobrazitToolStripMenuItem.Image = global::FenviRa.Properties.Resources.OK;
                        endZaloha = false;
                        //create command
                        getZalohaCMD();
                        readZalohaReq = true;
                    }
                }
            }
            else
            {
                this.ShowErrorDialog(labels[4], labels[29], 0);
            }
        }

        private void aktualizovatToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (this.com_protocol != COM_PROT_OFFLINE)
            {
                if (com_status == (int)STAV_KOM.STAV_CTENI_PRAV_DB)
                {
                    //create command
                    getZalohaCMD();
                    endZaloha = false;
                    readZalohaReq = true;
                }
            }
            else
            {
                this.ShowErrorDialog(labels[4], labels[29], 0);
            }
        }
        private void getZalohaCMD()
        {
            zalohaCMD.Clear();
            zaloha_timeout_collection.Clear();
            bool exists;
            for (int d = 0; d < databases_.Length; d++)
            {
                if (databases_[d].StartsWith("x"))
                {
                    string[] addr = GetDataTableColumn(d, 3);
                    string[] timeout = GetDataTableColumn(d, 4);

                    for (int i = 0; i < addr.Length; i++)
                    {
                        if (addr[i].StartsWith("63"))
                        {
                            exists = false;
                            for (int j = 0; j < zalohaCMD.Count; j++)
                            {
                                if (zalohaCMD[j].Substring(2, 2).Equals(addr[i].Substring(2, 2)))
                                    exists = true;
                            }
                            if (!exists)
                            {
                                zalohaCMD.Add("72" + addr[i].Substring(2, 2));
                                zalohaCMD.Add("73" + addr[i].Substring(2, 2));
                                zaloha_timeout_collection.Add(int.Parse(timeout[i]));
                                zaloha_timeout_collection.Add(int.Parse(timeout[i]));
                            }
                        }
                    }
                }
            }
            zalohaReceived = new string[zalohaCMD.Count];
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.menuStrip2 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadParametresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadParametresIntoDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.withRestrictionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlUnitExchangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveParametresToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSWKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSWKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setSWKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sWKeyActiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importDatasemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.českyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deutscheToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polskieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.русскийToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cascadeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.horizontalyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileVerticallyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minimizeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arrangeMinimalizedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.smallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.biggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gigantToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_Serial = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_Bluetooth = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.confirmChangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearViewMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cteniZalohyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aktualizovatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zobrazitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tordaRexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rawDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.measureTimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.repeatMessagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSWKeyHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ToolStripMenuItem_Shortcut_Serial = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_Shortcut_Bluetooth = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_loadParametres = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_saveParametres = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_cascade = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_horizontal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_vertical = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_tabControl = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_shortcut_autosize = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelConnection = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDeviceVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelDatabaseVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelKeyNumber = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelUser = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel_Workspace = new System.Windows.Forms.Panel();
            this.panel_Container = new System.Windows.Forms.Panel();
            this.tabControl_Containter = new System.Windows.Forms.TabControl();
            this.button_mode = new System.Windows.Forms.Button();
            this.panel_error = new System.Windows.Forms.Panel();
            this.label_Error = new System.Windows.Forms.Label();
            this.panel_warning = new System.Windows.Forms.Panel();
            this.label_warning = new System.Windows.Forms.Label();
            this.textBox_receiveTime = new System.Windows.Forms.TextBox();
            this.openFileDialog_loadPar = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialog_importDatabase = new System.Windows.Forms.OpenFileDialog();
            this.openFileDialog_loadSWkey = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog_savePar = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel_Workspace.SuspendLayout();
            this.panel_Container.SuspendLayout();
            this.panel_error.SuspendLayout();
            this.panel_warning.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip2
            // 
            this.menuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.languageToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.windowsToolStripMenuItem,
            this.connectionToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.tordaRexToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip2.Name = "menuStrip2";
            this.menuStrip2.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadParametresToolStripMenuItem,
            this.uploadParametresIntoDeviceToolStripMenuItem,
            this.saveParametresToolStripMenuItem,
            this.loadSWKeyToolStripMenuItem,
            this.saveSWKeyToolStripMenuItem,
            this.setSWKeyToolStripMenuItem,
            this.sWKeyActiveToolStripMenuItem,
            this.importDatasemToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // loadParametresToolStripMenuItem
            // 
            this.loadParametresToolStripMenuItem.Name = "loadParametresToolStripMenuItem";
            this.loadParametresToolStripMenuItem.Text = "Load parametres";
            this.loadParametresToolStripMenuItem.Click += new System.EventHandler(this.loadParametresToolStripMenuItem_Click);
            // 
            // uploadParametresIntoDeviceToolStripMenuItem
            // 
            this.uploadParametresIntoDeviceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.withRestrictionToolStripMenuItem,
            this.controlUnitExchangeToolStripMenuItem});
            this.uploadParametresIntoDeviceToolStripMenuItem.Name = "uploadParametresIntoDeviceToolStripMenuItem";
            this.uploadParametresIntoDeviceToolStripMenuItem.Text = "Upload parametres";
            // 
            // withRestrictionToolStripMenuItem
            // 
            this.withRestrictionToolStripMenuItem.Name = "withRestrictionToolStripMenuItem";
            this.withRestrictionToolStripMenuItem.Text = "With restrictions";
            this.withRestrictionToolStripMenuItem.Click += new System.EventHandler(this.withRestrictionToolStripMenuItem_Click);
            // 
            // controlUnitExchangeToolStripMenuItem
            // 
            this.controlUnitExchangeToolStripMenuItem.Name = "controlUnitExchangeToolStripMenuItem";
            this.controlUnitExchangeToolStripMenuItem.Text = "Control unit replacement";
            this.controlUnitExchangeToolStripMenuItem.Click += new System.EventHandler(this.controlUnitExchangeToolStripMenuItem_Click);
            // 
            // saveParametresToolStripMenuItem
            // 
            this.saveParametresToolStripMenuItem.Name = "saveParametresToolStripMenuItem";
            this.saveParametresToolStripMenuItem.Text = "Save parametres";
            this.saveParametresToolStripMenuItem.Click += new System.EventHandler(this.saveParametresToolStripMenuItem_Click);
            // 
            // loadSWKeyToolStripMenuItem
            // 
            this.loadSWKeyToolStripMenuItem.Name = "loadSWKeyToolStripMenuItem";
            this.loadSWKeyToolStripMenuItem.Text = "Load SW key";
            this.loadSWKeyToolStripMenuItem.Click += new System.EventHandler(this.loadSWKeyToolStripMenuItem_Click);
            // 
            // saveSWKeyToolStripMenuItem
            // 
            this.saveSWKeyToolStripMenuItem.Name = "saveSWKeyToolStripMenuItem";
            this.saveSWKeyToolStripMenuItem.Text = "Save SW key";
            this.saveSWKeyToolStripMenuItem.Click += new System.EventHandler(this.saveSWKeyToolStripMenuItem_Click);
            // 
            // setSWKeyToolStripMenuItem
            // 
            this.setSWKeyToolStripMenuItem.Name = "setSWKeyToolStripMenuItem";
            this.setSWKeyToolStripMenuItem.Text = "Set SW key";
            this.setSWKeyToolStripMenuItem.Click += new System.EventHandler(this.setSWKeyToolStripMenuItem_Click);
            // 
            // sWKeyActiveToolStripMenuItem
            // 
            this.sWKeyActiveToolStripMenuItem.Enabled = false;
            this.sWKeyActiveToolStripMenuItem.Name = "sWKeyActiveToolStripMenuItem";
            this.sWKeyActiveToolStripMenuItem.Text = "SW key active";
            this.sWKeyActiveToolStripMenuItem.Click += new System.EventHandler(this.sWKeyActiveToolStripMenuItem_Click);
            // 
            // importDatasemToolStripMenuItem
            // 
            this.importDatasemToolStripMenuItem.Name = "importDatasemToolStripMenuItem";
            this.importDatasemToolStripMenuItem.Text = "Import database";
            this.importDatasemToolStripMenuItem.Click += new System.EventHandler(this.importDatasemToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.českyToolStripMenuItem,
            this.englishToolStripMenuItem,
            this.deutscheToolStripMenuItem,
            this.polskieToolStripMenuItem,
            this.русскийToolStripMenuItem});
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.Text = "Language";
            // 
            // českyToolStripMenuItem
            // 
            this.českyToolStripMenuItem.Name = "českyToolStripMenuItem";
            this.českyToolStripMenuItem.Text = "Čeština";
            this.českyToolStripMenuItem.Click += new System.EventHandler(this.českyToolStripMenuItem_Click);
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            this.englishToolStripMenuItem.Text = "English";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // deutscheToolStripMenuItem
            // 
            this.deutscheToolStripMenuItem.Name = "deutscheToolStripMenuItem";
            this.deutscheToolStripMenuItem.Text = "Deutsch";
            this.deutscheToolStripMenuItem.Click += new System.EventHandler(this.deutscheToolStripMenuItem_Click);
            // 
            // polskieToolStripMenuItem
            // 
            this.polskieToolStripMenuItem.Name = "polskieToolStripMenuItem";
            this.polskieToolStripMenuItem.Text = "Polski";
            this.polskieToolStripMenuItem.Click += new System.EventHandler(this.polskieToolStripMenuItem_Click);
            // 
            // русскийToolStripMenuItem
            // 
            this.русскийToolStripMenuItem.Name = "русскийToolStripMenuItem";
            this.русскийToolStripMenuItem.Text = "Русский";
            this.русскийToolStripMenuItem.Click += new System.EventHandler(this.русскийToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "View";
            // 
            // windowsToolStripMenuItem
            // 
            this.windowsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cascadeToolStripMenuItem,
            this.horizontalyToolStripMenuItem,
            this.tileVerticallyToolStripMenuItem,
            this.minimizeAllToolStripMenuItem,
            this.arrangeMinimalizedToolStripMenuItem,
            this.closeAllToolStripMenuItem,
            this.openAllToolStripMenuItem,
            this.tabControlToolStripMenuItem,
            this.fontToolStripMenuItem});
            this.windowsToolStripMenuItem.Name = "windowsToolStripMenuItem";
            this.windowsToolStripMenuItem.Text = "Window";
            // 
            // cascadeToolStripMenuItem
            // 
            this.cascadeToolStripMenuItem.Name = "cascadeToolStripMenuItem";
            this.cascadeToolStripMenuItem.Text = "Cascade";
            this.cascadeToolStripMenuItem.Click += new System.EventHandler(this.cascadeToolStripMenuItem_Click);
            // 
            // horizontalyToolStripMenuItem
            // 
            this.horizontalyToolStripMenuItem.Name = "horizontalyToolStripMenuItem";
            this.horizontalyToolStripMenuItem.Text = "Tile horizontally";
            this.horizontalyToolStripMenuItem.Click += new System.EventHandler(this.horizontalyToolStripMenuItem_Click);
            // 
            // tileVerticallyToolStripMenuItem
            // 
            this.tileVerticallyToolStripMenuItem.Name = "tileVerticallyToolStripMenuItem";
            this.tileVerticallyToolStripMenuItem.Text = "Tile vertically";
            this.tileVerticallyToolStripMenuItem.Click += new System.EventHandler(this.tileVerticallyToolStripMenuItem_Click);
            // 
            // minimizeAllToolStripMenuItem
            // 
            this.minimizeAllToolStripMenuItem.Name = "minimizeAllToolStripMenuItem";
            this.minimizeAllToolStripMenuItem.Text = "Minimize all";
            this.minimizeAllToolStripMenuItem.Click += new System.EventHandler(this.minimizeAllToolStripMenuItem_Click);
            // 
            // arrangeMinimalizedToolStripMenuItem
            // 
            this.arrangeMinimalizedToolStripMenuItem.Name = "arrangeMinimalizedToolStripMenuItem";
            this.arrangeMinimalizedToolStripMenuItem.Text = "Automatic column width";
            this.arrangeMinimalizedToolStripMenuItem.Click += new System.EventHandler(this.arrangeMinimalizedToolStripMenuItem_Click);
            // 
            // closeAllToolStripMenuItem
            // 
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Text = "Close all";
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.closeAllToolStripMenuItem_Click);
            // 
            // openAllToolStripMenuItem
            // 
            this.openAllToolStripMenuItem.Name = "openAllToolStripMenuItem";
            this.openAllToolStripMenuItem.Text = "Open all";
            this.openAllToolStripMenuItem.Click += new System.EventHandler(this.openAllToolStripMenuItem_Click);
            // 
            // tabControlToolStripMenuItem
            // 
            this.tabControlToolStripMenuItem.Name = "tabControlToolStripMenuItem";
            this.tabControlToolStripMenuItem.Text = "Tab control";
            this.tabControlToolStripMenuItem.Click += new System.EventHandler(this.tabControlToolStripMenuItem_Click);
            // 
            // fontToolStripMenuItem
            // 
            this.fontToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.smallToolStripMenuItem,
            this.standardToolStripMenuItem,
            this.bigToolStripMenuItem,
            this.biggerToolStripMenuItem,
            this.gigantToolStripMenuItem});
            this.fontToolStripMenuItem.Name = "fontToolStripMenuItem";
            this.fontToolStripMenuItem.Text = "Font";
            // 
            // smallToolStripMenuItem
            // 
            this.smallToolStripMenuItem.Name = "smallToolStripMenuItem";
            this.smallToolStripMenuItem.Text = "Small";
            this.smallToolStripMenuItem.Click += new System.EventHandler(this.smallToolStripMenuItem_Click);
            // 
            // standardToolStripMenuItem
            // 
            this.standardToolStripMenuItem.Name = "standardToolStripMenuItem";
            this.standardToolStripMenuItem.Text = "Standard";
            this.standardToolStripMenuItem.Click += new System.EventHandler(this.standardToolStripMenuItem_Click);
            // 
            // bigToolStripMenuItem
            // 
            this.bigToolStripMenuItem.Name = "bigToolStripMenuItem";
            this.bigToolStripMenuItem.Text = "Big";
            this.bigToolStripMenuItem.Click += new System.EventHandler(this.bigToolStripMenuItem_Click);
            // 
            // biggerToolStripMenuItem
            // 
            this.biggerToolStripMenuItem.Name = "biggerToolStripMenuItem";
            this.biggerToolStripMenuItem.Text = "Bigger";
            this.biggerToolStripMenuItem.Click += new System.EventHandler(this.biggerToolStripMenuItem_Click);
            // 
            // gigantToolStripMenuItem
            // 
            this.gigantToolStripMenuItem.Name = "gigantToolStripMenuItem";
            this.gigantToolStripMenuItem.Text = "Gigant";
            this.gigantToolStripMenuItem.Click += new System.EventHandler(this.gigantToolStripMenuItem_Click);
            // 
            // connectionToolStripMenuItem
            // 
            this.connectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_Serial,
            this.ToolStripMenuItem_Bluetooth});
            this.connectionToolStripMenuItem.Name = "connectionToolStripMenuItem";
            this.connectionToolStripMenuItem.Text = "Connection";
            // 
            // ToolStripMenuItem_Serial
            // 
            this.ToolStripMenuItem_Serial.Name = "ToolStripMenuItem_Serial";
            this.ToolStripMenuItem_Serial.Text = "Serial port";
            this.ToolStripMenuItem_Serial.Click += new System.EventHandler(this.ToolStripMenuItem_Serial_Click);
            // 
            // ToolStripMenuItem_Bluetooth
            // 
            this.ToolStripMenuItem_Bluetooth.Name = "ToolStripMenuItem_Bluetooth";
            this.ToolStripMenuItem_Bluetooth.Text = "Bluetooth";
            this.ToolStripMenuItem_Bluetooth.Click += new System.EventHandler(this.ToolStripMenuItem_Bluetooth_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.confirmChangeToolStripMenuItem,
            this.clearViewMemoryToolStripMenuItem,
            this.cteniZalohyToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // confirmChangeToolStripMenuItem
            // 
            this.confirmChangeToolStripMenuItem.Name = "confirmChangeToolStripMenuItem";
            this.confirmChangeToolStripMenuItem.Text = "Confirm change";
            this.confirmChangeToolStripMenuItem.Click += new System.EventHandler(this.confirmChangeToolStripMenuItem_Click);
            // 
            // clearViewMemoryToolStripMenuItem
            // 
            this.clearViewMemoryToolStripMenuItem.Name = "clearViewMemoryToolStripMenuItem";
            this.clearViewMemoryToolStripMenuItem.Text = "Clear Display Memory";
            this.clearViewMemoryToolStripMenuItem.Click += new System.EventHandler(this.clearViewMemoryToolStripMenuItem_Click);
            // 
            // cteniZalohyToolStripMenuItem
            // 
            this.cteniZalohyToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aktualizovatToolStripMenuItem,
            this.zobrazitToolStripMenuItem});
            this.cteniZalohyToolStripMenuItem.Name = "cteniZalohyToolStripMenuItem";
            this.cteniZalohyToolStripMenuItem.Text = "Read Backup";
            // 
            // aktualizovatToolStripMenuItem
            // 
            this.aktualizovatToolStripMenuItem.Name = "aktualizovatToolStripMenuItem";
            this.aktualizovatToolStripMenuItem.Text = "Update";
            this.aktualizovatToolStripMenuItem.Click += new System.EventHandler(this.aktualizovatToolStripMenuItem_Click);
            // 
            // zobrazitToolStripMenuItem
            // 
            this.zobrazitToolStripMenuItem.Name = "zobrazitToolStripMenuItem";
            this.zobrazitToolStripMenuItem.Text = "Display";
            this.zobrazitToolStripMenuItem.Click += new System.EventHandler(this.zobrazitToolStripMenuItem_Click);
            // 
            // tordaRexToolStripMenuItem
            // 
            this.tordaRexToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rawDataToolStripMenuItem,
            this.measureTimeToolStripMenuItem,
            this.enableToolStripMenuItem,
            this.saveDataToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.repeatMessagesToolStripMenuItem,
            this.deleteSWKeyHistoryToolStripMenuItem});
            this.tordaRexToolStripMenuItem.Name = "tordaRexToolStripMenuItem";
            this.tordaRexToolStripMenuItem.Text = "TORDAREX";
            this.tordaRexToolStripMenuItem.Visible = false;
            // 
            // rawDataToolStripMenuItem
            // 
            this.rawDataToolStripMenuItem.Name = "rawDataToolStripMenuItem";
            this.rawDataToolStripMenuItem.Text = "Raw data";
            this.rawDataToolStripMenuItem.Click += new System.EventHandler(this.rawDataToolStripMenuItem_Click);
            // 
            // measureTimeToolStripMenuItem
            // 
            this.measureTimeToolStripMenuItem.Name = "measureTimeToolStripMenuItem";
            this.measureTimeToolStripMenuItem.Text = "Measure time";
            this.measureTimeToolStripMenuItem.Click += new System.EventHandler(this.measureTimeToolStripMenuItem_Click);
            // 
            // enableToolStripMenuItem
            // 
            this.enableToolStripMenuItem.Name = "enableToolStripMenuItem";
            this.enableToolStripMenuItem.Text = "Terminal";
            this.enableToolStripMenuItem.Click += new System.EventHandler(this.enableToolStripMenuItem_Click);
            // 
            // saveDataToolStripMenuItem
            // 
            this.saveDataToolStripMenuItem.Name = "saveDataToolStripMenuItem";
            this.saveDataToolStripMenuItem.Text = "Save data";
            this.saveDataToolStripMenuItem.Click += new System.EventHandler(this.saveDataToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // repeatMessagesToolStripMenuItem
            // 
            this.repeatMessagesToolStripMenuItem.Name = "repeatMessagesToolStripMenuItem";
            this.repeatMessagesToolStripMenuItem.Text = "Repeat messages";
            this.repeatMessagesToolStripMenuItem.Click += new System.EventHandler(this.repeatMessagesToolStripMenuItem_Click);
            // 
            // deleteSWKeyHistoryToolStripMenuItem
            // 
            this.deleteSWKeyHistoryToolStripMenuItem.Name = "deleteSWKeyHistoryToolStripMenuItem";
            this.deleteSWKeyHistoryToolStripMenuItem.Text = "Delete SW key history";
            this.deleteSWKeyHistoryToolStripMenuItem.Click += new System.EventHandler(this.deleteSWKeyHistoryToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_Shortcut_Serial,
            this.ToolStripMenuItem_Shortcut_Bluetooth,
            this.toolStripMenuItem_shortcut_loadParametres,
            this.toolStripMenuItem_shortcut_saveParametres,
            this.toolStripMenuItem_shortcut_cascade,
            this.toolStripMenuItem_shortcut_horizontal,
            this.toolStripMenuItem_shortcut_vertical,
            this.toolStripMenuItem_shortcut_tabControl,
            this.toolStripMenuItem_shortcut_autosize});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabIndex = 1;
            // 
            // ToolStripMenuItem_Shortcut_Serial
            // 
            this.ToolStripMenuItem_Shortcut_Serial.Name = "ToolStripMenuItem_Shortcut_Serial";
            this.ToolStripMenuItem_Shortcut_Serial.Text = "COM";
            this.ToolStripMenuItem_Shortcut_Serial.Click += new System.EventHandler(this.ToolStripMenuItem_Shortcut_Serial_Click);
            // 
            // ToolStripMenuItem_Shortcut_Bluetooth
            // 
            this.ToolStripMenuItem_Shortcut_Bluetooth.Name = "ToolStripMenuItem_Shortcut_Bluetooth";
            this.ToolStripMenuItem_Shortcut_Bluetooth.Text = "BT";
            this.ToolStripMenuItem_Shortcut_Bluetooth.Click += new System.EventHandler(this.ToolStripMenuItem_Shortcut_Bluetooth_Click);
            // 
            // toolStripMenuItem_shortcut_loadParametres
            // 
            this.toolStripMenuItem_shortcut_loadParametres.Name = "toolStripMenuItem_shortcut_loadParametres";
            this.toolStripMenuItem_shortcut_loadParametres.Text = "Load";
            this.toolStripMenuItem_shortcut_loadParametres.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_loadParametres_Click);
            // 
            // toolStripMenuItem_shortcut_saveParametres
            // 
            this.toolStripMenuItem_shortcut_saveParametres.Name = "toolStripMenuItem_shortcut_saveParametres";
            this.toolStripMenuItem_shortcut_saveParametres.Text = "Save";
            this.toolStripMenuItem_shortcut_saveParametres.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_saveParametres_Click);
            // 
            // toolStripMenuItem_shortcut_cascade
            // 
            this.toolStripMenuItem_shortcut_cascade.Name = "toolStripMenuItem_shortcut_cascade";
            this.toolStripMenuItem_shortcut_cascade.Text = "Cascade";
            this.toolStripMenuItem_shortcut_cascade.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_cascade_Click);
            // 
            // toolStripMenuItem_shortcut_horizontal
            // 
            this.toolStripMenuItem_shortcut_horizontal.Name = "toolStripMenuItem_shortcut_horizontal";
            this.toolStripMenuItem_shortcut_horizontal.Text = "Horizontal";
            this.toolStripMenuItem_shortcut_horizontal.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_horizontal_Click);
            // 
            // toolStripMenuItem_shortcut_vertical
            // 
            this.toolStripMenuItem_shortcut_vertical.Name = "toolStripMenuItem_shortcut_vertical";
            this.toolStripMenuItem_shortcut_vertical.Text = "Vertical";
            this.toolStripMenuItem_shortcut_vertical.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_vertical_Click);
            // 
            // toolStripMenuItem_shortcut_tabControl
            // 
            this.toolStripMenuItem_shortcut_tabControl.Name = "toolStripMenuItem_shortcut_tabControl";
            this.toolStripMenuItem_shortcut_tabControl.Text = "Tabs";
            this.toolStripMenuItem_shortcut_tabControl.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_tabControl_Click);
            // 
            // toolStripMenuItem_shortcut_autosize
            // 
            this.toolStripMenuItem_shortcut_autosize.Name = "toolStripMenuItem_shortcut_autosize";
            this.toolStripMenuItem_shortcut_autosize.Text = "Autosize";
            this.toolStripMenuItem_shortcut_autosize.Click += new System.EventHandler(this.toolStripMenuItem_shortcut_autosize_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelConnection,
            this.toolStripStatusLabelDeviceVersion,
            this.toolStripStatusLabelDatabaseVersion,
            this.toolStripStatusLabelKeyNumber,
            this.toolStripStatusLabelUser});
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.TabIndex = 2;
            // 
            // toolStripStatusLabelConnection
            // 
            this.toolStripStatusLabelConnection.Image = global::FenviRa.Properties.Resources.cross;
            this.toolStripStatusLabelConnection.Name = "toolStripStatusLabelConnection";
            this.toolStripStatusLabelConnection.Text = "Offline";
            this.toolStripStatusLabelConnection.Margin = new System.Windows.Forms.Padding(0, 3, 20, 2);
            // 
            // toolStripStatusLabelDeviceVersion
            // 
            this.toolStripStatusLabelDeviceVersion.Name = "toolStripStatusLabelDeviceVersion";
            this.toolStripStatusLabelDeviceVersion.Text = "";
            this.toolStripStatusLabelDeviceVersion.Margin = new System.Windows.Forms.Padding(0, 3, 20, 2);
            // 
            // toolStripStatusLabelDatabaseVersion
            // 
            this.toolStripStatusLabelDatabaseVersion.Name = "toolStripStatusLabelDatabaseVersion";
            this.toolStripStatusLabelDatabaseVersion.Text = "";
            this.toolStripStatusLabelDatabaseVersion.Margin = new System.Windows.Forms.Padding(0, 3, 20, 2);
            // 
            // toolStripStatusLabelKeyNumber
            // 
            this.toolStripStatusLabelKeyNumber.Name = "toolStripStatusLabelKeyNumber";
            this.toolStripStatusLabelKeyNumber.Text = "";
            this.toolStripStatusLabelKeyNumber.Margin = new System.Windows.Forms.Padding(0, 3, 20, 2);
            // 
            // toolStripStatusLabelUser
            // 
            this.toolStripStatusLabelUser.Name = "toolStripStatusLabelUser";
            this.toolStripStatusLabelUser.Text = "";
            this.toolStripStatusLabelUser.Margin = new System.Windows.Forms.Padding(0, 3, 20, 2);
            // 
            // panel_Workspace
            // 
            // The minimise handlers of the child windows send panel_Container to the back; as the
            // only control here it stays below the menus and bars, which dock first among Main's.
            this.panel_Workspace.Controls.Add(this.panel_Container);
            this.panel_Workspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Workspace.Name = "panel_Workspace";
            this.panel_Workspace.TabIndex = 3;
            // 
            // panel_Container
            // 
            this.panel_Container.Controls.Add(this.tabControl_Containter);
            this.panel_Container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Container.Name = "panel_Container";
            this.panel_Container.TabIndex = 3;
            // 
            // tabControl_Containter
            // 
            this.tabControl_Containter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Containter.Name = "tabControl_Containter";
            this.tabControl_Containter.SelectedIndex = 0;
            this.tabControl_Containter.TabIndex = 0;
            this.tabControl_Containter.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl_Containter_DrawItem);
            this.tabControl_Containter.SelectedIndexChanged += new System.EventHandler(this.tabControl_Containter_SelectedIndexChanged);
            this.tabControl_Containter.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabControl_Containter_MouseClick);
            // 
            // button_mode
            // 
            this.button_mode.Dock = System.Windows.Forms.DockStyle.Top;
            this.button_mode.ForeColor = System.Drawing.Color.White;
            this.button_mode.Name = "button_mode";
            this.button_mode.Size = new System.Drawing.Size(1000, 30);
            this.button_mode.TabIndex = 4;
            this.button_mode.UseVisualStyleBackColor = false;
            this.button_mode.Click += new System.EventHandler(this.button_mode_Click);
            // 
            // panel_error
            // 
            this.panel_error.BackColor = System.Drawing.Color.Red;
            this.panel_error.Controls.Add(this.label_Error);
            this.panel_error.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_error.Name = "panel_error";
            this.panel_error.Size = new System.Drawing.Size(1000, 26);
            this.panel_error.TabIndex = 5;
            // 
            // label_Error
            // 
            this.label_Error.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_Error.ForeColor = System.Drawing.Color.White;
            this.label_Error.Name = "label_Error";
            this.label_Error.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel_warning
            // 
            this.panel_warning.BackColor = System.Drawing.Color.Orange;
            this.panel_warning.Controls.Add(this.label_warning);
            this.panel_warning.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_warning.Name = "panel_warning";
            this.panel_warning.Size = new System.Drawing.Size(1000, 26);
            this.panel_warning.TabIndex = 6;
            // 
            // label_warning
            // 
            this.label_warning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label_warning.Name = "label_warning";
            this.label_warning.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textBox_receiveTime
            // 
            this.textBox_receiveTime.Dock = System.Windows.Forms.DockStyle.Right;
            this.textBox_receiveTime.Multiline = true;
            this.textBox_receiveTime.Name = "textBox_receiveTime";
            this.textBox_receiveTime.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_receiveTime.Size = new System.Drawing.Size(400, 500);
            this.textBox_receiveTime.TabIndex = 7;
            this.textBox_receiveTime.Visible = false;
            // 
            // openFileDialog_loadPar
            // 
            this.openFileDialog_loadPar.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_loadPar_FileOk);
            // 
            // openFileDialog_importDatabase
            // 
            this.openFileDialog_importDatabase.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_importDatabase_FileOk);
            // 
            // openFileDialog_loadSWkey
            // 
            this.openFileDialog_loadSWkey.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_loadSWkey_FileOk);
            // 
            // saveFileDialog_savePar
            // 
            this.saveFileDialog_savePar.FileOk += new System.ComponentModel.CancelEventHandler(this.saveFileDialog_savePar_FileOk);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.panel_Workspace);
            this.Controls.Add(this.textBox_receiveTime);
            this.Controls.Add(this.button_mode);
            this.Controls.Add(this.panel_warning);
            this.Controls.Add(this.panel_error);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.menuStrip2);
            this.MainMenuStrip = this.menuStrip2;
            this.Name = "Main";
            this.Text = "FenviRa";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.menuStrip2.ResumeLayout(false);
            this.menuStrip2.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel_Workspace.ResumeLayout(false);
            this.panel_Container.ResumeLayout(false);
            this.panel_error.ResumeLayout(false);
            this.panel_warning.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip menuStrip2;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadParametresToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem uploadParametresIntoDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem withRestrictionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem controlUnitExchangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveParametresToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadSWKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSWKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setSWKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sWKeyActiveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importDatasemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem českyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deutscheToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem polskieToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem русскийToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cascadeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem horizontalyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tileVerticallyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem minimizeAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem arrangeMinimalizedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tabControlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem smallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem standardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem biggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gigantToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Serial;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Bluetooth;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem confirmChangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearViewMemoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cteniZalohyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aktualizovatToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zobrazitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tordaRexToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rawDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem measureTimeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem repeatMessagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteSWKeyHistoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Shortcut_Serial;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Shortcut_Bluetooth;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_loadParametres;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_saveParametres;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_cascade;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_horizontal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_vertical;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_tabControl;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_shortcut_autosize;
        private System.Windows.Forms.StatusStrip statusStrip1;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelConnection;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDeviceVersion;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelDatabaseVersion;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelKeyNumber;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelUser;
        private System.Windows.Forms.Panel panel_Workspace;
        public System.Windows.Forms.Panel panel_Container;
        public System.Windows.Forms.TabControl tabControl_Containter;
        private System.Windows.Forms.Button button_mode;
        private System.Windows.Forms.Panel panel_error;
        private System.Windows.Forms.Label label_Error;
        private System.Windows.Forms.Panel panel_warning;
        private System.Windows.Forms.Label label_warning;
        private System.Windows.Forms.TextBox textBox_receiveTime;
        private System.Windows.Forms.OpenFileDialog openFileDialog_loadPar;
        private System.Windows.Forms.OpenFileDialog openFileDialog_importDatabase;
        private System.Windows.Forms.OpenFileDialog openFileDialog_loadSWkey;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_savePar;
    }
}
