/*
 * Drives the main window's view and licence state. Status widgets are updated through BeginInvoke.
 * Child table and graph windows are restored, tiled, cascaded or hosted in tab pages, and HASP
 * features set the user level and menus. Main_Load wires this up in order: it creates the
 * Bluetooth form, sets menu marks from settings, checks the key, reconnects, and then starts the
 * SendData, TimerTimeout and TimerCheckKey timers; TimerTimeoutReq is armed later through
 * TimeoutReqStart. Open windows sit in Form_table at the same index as their entries in
 * databases_, databases and DBs, and a Name starting with "a" marks a Form_graf rather than a
 * Form_Table. Layouts are kept in Settings.Default.Windows as strings keyed by a four-character
 * version prefix, and activeWindow counts opened windows for the tiling arithmetic.
 */
using Aladdin.HASP;
using System;
using System.Management;
using System.Windows.Forms;
using FenviRa.Properties;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using Windows.Storage.Streams;

namespace FenviRa
{
    /// <summary>
    /// Logika prací:   - spojení s přípravkem (COM nebo BT)
    ///                 - obsluha zařízení (pokud je připojeno)
    ///                 - kontrola HW klíče
    ///                 - zobrazení označených tabulek
    ///                 - určení zobrazených záložek (parametry/protokol)
    ///                 - zápis parametrů
    ///                 - zápis poznámek
    ///                 - přidání parametrů
    ///                 - kontrola nastavených parametrů
    ///                 - požadavky na zarizení
    /// </summary>
    //------------------------------------------------------------------------------------------------------
    //------------------------------------------------------------------------------------------------------      
    //------------------------------------------------------------------------------------------------------    
    public partial class Main : Form
    {
        //------------------------------------------------------------------------------------------------------  
        private void showSetMode(string text)
        {
            // BeginInvoke queues the work on the UI thread, so this can be called from the timer
            // handlers, which run on pool threads. button_state 0 goes with the maroon look, while
            // showParam sets 1 with midnight blue, so the field records which of the two was shown
            // last.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                button_state = 0;
                Button_text(button_mode, text);
                Button_backColor(button_mode, Color.Maroon);
                Button_Visible(button_mode, true);
            }));
        }
        //------------------------------------------------------------------------------------------------------  
        private void showParam()
        {
            // Unlike showSetMode, the caption comes from labels[44] and not from a caller
            // argument.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                button_state = 1;
                Button_text(button_mode, labels[44]);
                Button_backColor(button_mode, Color.MidnightBlue);
                Button_Visible(button_mode, true);
            }));
        }
        //------------------------------------------------------------------------------------------------------  
        private void showErrorLabel(bool visible, string text)
        {
            // Zobrazení / skrytí zprávy o HW klíči, nutné vykonat společným vláknem
            this.BeginInvoke(new MethodInvoker(() =>
            {
                // The label text is set even when the panel is being hidden, so the next time it
                // is shown it already holds labels[45].
                panel_error.Visible = visible;
                label_Error.Text = labels[45];// Zobrazení předem danéno varování
            }));
        }
        //------------------------------------------------------------------------------------------------------  
        private void showWarningLabel(bool visible, string text)
        {
            // Zobrazení / skrytí zprávy o HW klíči, nutné vykonat společným vláknem
            this.BeginInvoke(new MethodInvoker(() =>
            {
                // This mirrors showErrorLabel but for the warning panel; the text is always
                // labels[46], set on both show and hide.
                panel_warning.Visible = visible;
                label_warning.Text = labels[46];// Zobrazení předem danéno varování
            }));
        }
        //------------------------------------------------------------------------------------------------------  
        private void tabControl_Containter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only table windows get resizeObjects; graph windows (Name starting with "a") are
            // skipped because the cast to Form_Table applies only to them. Null slots are windows
            // that are not open.
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                {
                    // ZAjistí příznačné šířky sloupců
                    ((Form_Table)Form_table[i]).resizeObjects();
                }
            }
        }//------------------------------------------------------------------------------------------------------   
        /// <summary>
        /// The order of steps matters. The Bluetooth form must exist before connectLast can use it,
        /// and the key check and reconnect run before the periodic timers start, so the first timer
        /// ticks see a connection attempt already made.
        /// </summary>
        private void Main_Load(object sender, System.EventArgs e)
        {

            // pokus o vytvoření formu BT
            try
            {
                // If building the Bluetooth form throws, BluetoothConnection stays null and both
                // Bluetooth menu entries are hidden; connectLast tests for that null.
                BluetoothConnection = new Form_BluetoothConnection();
            }
            catch
            {
                ToolStripMenuItem_Shortcut_Bluetooth.Visible = false;
                ToolStripMenuItem_Bluetooth.Visible = false;
            }

            // úprava tabControlu
            tabControl_Containter.DrawMode = TabDrawMode.OwnerDrawFixed;
            // The tab control is owner-drawn, and its tab icon is scaled to 11×11 while the
            // horizontal tab padding grows to 17 px, leaving room in each header.
            CloseImage = Resources.cross;
            CloseImage = resizeImage(CloseImage, new Size(11, 11));
            tabControl_Containter.Padding = new Point(17, 3);

            // úprava SettingsForm
            switch (Settings.Default.Font)
            {
                // Only these five stored font sizes get a check image; any other value leaves all
                // five entries unmarked.
                case 8: smallToolStripMenuItem.Image = Resources.OK; break;
                case 12: standardToolStripMenuItem.Image = Resources.OK; break;
                case 26: bigToolStripMenuItem.Image = Resources.OK; break;
                case 32: biggerToolStripMenuItem.Image = Resources.OK; break;
                case 48: gigantToolStripMenuItem.Image = Resources.OK; break;
            }

            // The check image on the confirm menu entry mirrors the stored flag; null removes a
            // mark left from before.
            if (Settings.Default.ConfirmChange)
            {
                confirmChangeToolStripMenuItem.Image = Resources.OK;
            }
            else
            {
                confirmChangeToolStripMenuItem.Image = null;
            }
            // When tab mode was saved as on, its toolbar shortcut starts highlighted; when off,
            // the colour is not touched here.
            if (Settings.Default.TabControlEN)
            {
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.GradientActiveCaption;
            }
            // The repeat-messages entry is marked at every start without reading a setting.
            repeatMessagesToolStripMenuItem.Image = Resources.OK;

            // vynulování GUI
            showErrorLabel(false, ""); // Skrytí Error labelu
            showWarningLabel(false, ""); // Skrytí Warning labelu
            // The mode button stays hidden until showSetMode or showParam makes it visible.
            Button_Visible(button_mode, false);

            // Passing true also clears SWkeyActive and its menu mark, so every session starts with
            // the software key switched off; the periodic check passes false and keeps it.
            nacti_HW_klic(true);

            // Reconnects using the protocol saved in settings before the data timer starts
            // ticking.
            connectLast();

            //rychlost čtení / zápisu
            SendData.Interval = 2;
            // These are System.Timers.Timer instances, so their Elapsed handlers run off the UI
            // thread. The show* helpers therefore go through BeginInvoke.
            // Elapsed comes every 2 ms on a pool thread, whether or not the last tick has finished.
            // Ticks that overlapped ran one state twice, and a late one cleared CUnumber after
            // DataRX had read it. A tick that finds another one running is skipped.
            SendData.Elapsed += (timer, elapsed) =>
            {
                if (!System.Threading.Monitor.TryEnter(SendData)) return;
                try { SendData_Tick(timer, elapsed); }
                finally { System.Threading.Monitor.Exit(SendData); }
            };
            // Monitor.TryEnter on SendData itself serves as the lock, so the same timer object
            // guards its own ticks.
            SendData.Start();

            //timeout pro rozhraní
            TimerTimeout.Interval = 200;
            // Runs every 200 ms on a pool thread, like the other System.Timers timers here.
            TimerTimeout.Elapsed += new System.Timers.ElapsedEventHandler(TimerTimeout_Tick);
            TimerTimeout.Start();

            // timer pro TimerCheckKey
            TimerCheckKey.Interval = 5000; // 5 sekund
            // Every 5 s TimerCheckKey_Elapsed re-reads the key, which notices a key being pulled
            // while the program runs.
            TimerCheckKey.Elapsed += new System.Timers.ElapsedEventHandler(TimerCheckKey_Elapsed);
            TimerCheckKey.Start();

            // Timeout pro dotaz na parametry
            TimerTimeoutReq.Elapsed += new System.Timers.ElapsedEventHandler(TimerTimeoutReq_Elapsed);
        }
        //------------------------------------------------------------------------------------------------------  
        private void TimeoutReqStart(int time_ms)
        {
            // Setting Interval and starting arms a single wait, because the Elapsed handler stops
            // the timer on its first tick. For example, TimeoutReqStart(3000) gives one check
            // about 3 s later.
            TimerTimeoutReq.Interval = time_ms;
            TimerTimeoutReq.Start();
        }
        //------------------------------------------------------------------------------------------------------  
        // Časovač pro dotaz na parametry
        private void TimerTimeoutReq_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping first makes the timer behave as one-shot, so the error cannot be raised
            // again on the next interval.
            TimerTimeoutReq.Stop();

            // The error is reported only while the request is still waiting without a connected
            // device (COM_PROT_OFFLINE). Otherwise the elapsed timer does nothing.
            if ((com_protocol == COM_PROT_OFFLINE) && uploadParamsReq) // zařízení je POUZE připojena a čeká na parametry
            {
                // Zavolaní chybového dialogu
                try
                {
                    // A failure while closing the progress dialog is swallowed so that the error
                    // dialog below is still shown.
                    if (ProgressBarDialog.IsOpen) Form_Close(ProgressBarDialog);
                }
                catch
                {

                }

                // The error is shown first; the fallback below then rebuilds the view from loaded
                // data when there is any.
                ShowErrorDialog(labels[4], labels[59], 0);
                
                // Pokud existují data, parametry se vrací, nezobrazují se chybová hlášení
                if (loadData != null)
                {
                    // With file data loaded, the saved windows are recreated and every open window
                    // is filled from its DBs entry, so the user still sees parameters after the
                    // device did not answer.
                    load_view();

                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null) DisplayParams(DBs[i], i);                        
                    }
                }
            }
        }
        //------------------------------------------------------------------------------------------------------  
        // Časovač pro kontrolu existence HW klíče při běhu aplikace
        private void TimerCheckKey_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The key number is taken before the re-check so that a change can be detected
            // afterwards. A non-empty value that becomes empty, while a database version is shown,
            // means the key was removed during work. For example, "123" followed by "" raises the
            // error dialog.
            string keyNumber_temp = toolStripStatusLabelKeyNumber.Text;

            // While the software key is active the hardware check is skipped, so the periodic
            // timer cannot overwrite the user level it set.
            if (!SWkeyActive)
            {                
                nacti_HW_klic(false);

                if (!keyNumber_temp.Equals("") && toolStripStatusLabelKeyNumber.Text.Equals("") && !toolStripStatusLabelDatabaseVersion.Text.Equals(""))
                {
                    // Zavolaní chybového dialogu
                    ShowErrorDialog(labels[0], labels[34], 1);
                }
            }
        }
        //------------------------------------------------------------------------------------------------------  
        // Nahrání naposledy otevřených oken
        private void load_view()
        {
            // Any exception, whether from parsing, a short record or an index outside the arrays,
            // ends the restore silently; windows created before the failure stay open.
            try
            {
                if (Settings.Default.Windows != null && !toolStripStatusLabelDatabaseVersion.Text.Equals("") && databases_ != null)
                {
                    // The layout key joins characters 0–1 and 4–5 of the database version label;
                    // for example "12345678" gives "1256". A label shorter than 6 characters
                    // throws and is caught below.
                    string current_version = toolStripStatusLabelDatabaseVersion.Text.Substring(0, 2) + toolStripStatusLabelDatabaseVersion.Text.Substring(4, 2);
                    string[] split;
                    //------------------------------------------------------------------------------------------------------                  
                    for (int j = 0; j < Settings.Default.Windows.Count; j++)
                    {
                        // Only the first saved entry whose prefix matches the current version is
                        // used; the break after the inner loop stops the search.
                        if (Settings.Default.Windows[j].StartsWith(current_version))
                        {
                            // An entry looks like "1256;;3;400;300;10;20;x;80;80;90;200;;5;...".
                            // Records are separated by ";;". Within a record, field 0 is the
                            // window index, fields 1–2 are the size, fields 3–4 the location, and
                            // fields 6–9 four column widths for table windows. Field 5 is not read
                            // here.
                            string[] parameters = Settings.Default.Windows[j].Split(new string[] { ";;" }, StringSplitOptions.None);
                            // k starts at 1 because part 0 is the version prefix, not a window
                            // record.
                            for (int k = 1; k < parameters.Length; k++)
                            {
                                split = parameters[k].Split(';');

                                // The saved index is used directly into databases_, Form_table and
                                // DBs, so it must lie within those arrays.
                                int i = int.Parse(split[0]);
                                int size_x = int.Parse(split[1]);
                                int size_y = int.Parse(split[2]);
                                int location_x = int.Parse(split[3]);
                                int location_y = int.Parse(split[4]);

                                int col_min = 0;
                                int col_max = 0;
                                int col_cal = 0;
                                int col_msg = 0;

                                // Graph records need only the first five fields; the column widths
                                // are parsed only for table windows, whose grid has these four
                                // columns.
                                if (!databases_[i].StartsWith("a"))
                                {
                                    col_min = int.Parse(split[6]);
                                    col_max = int.Parse(split[7]);
                                    col_cal = int.Parse(split[8]);
                                    col_msg = int.Parse(split[9]);
                                }

                                // jaký druh formu
                                if (databases_[i].StartsWith("a"))
                                {
                                    // TopLevel = false is what lets the form be added as a child
                                    // control of panel_Container instead of opening as its own
                                    // window.
                                    Form_table[i] = new Form_graf() { TopLevel = false, TopMost = true };
                                }
                                else
                                {
                                    Form_table[i] = new Form_Table() { TopLevel = false, TopMost = true };
                                }

                                // Text takes the display name from databases, while Name takes the
                                // identifier from databases_. Every later test of the form type
                                // reads the "a" prefix from Name.
                                Form_table[i].Text = databases[i];
                                Form_table[i].Name = databases_[i];

                                // interní propojení formu s daty přípravku
                                if (Form_table[i].Name.StartsWith("a"))
                                {
                                    ((Form_graf)Form_table[i]).database = databases_[i];
                                    ((Form_graf)Form_table[i]).DB = DBs[i];
                                }
                                else
                                {
                                    ((Form_Table)Form_table[i]).database = databases_[i];
                                    ((Form_Table)Form_table[i]).DB = DBs[i];
                                }

                                // Přidaní vytvořeného formu do workspace vnitřního okna (panel_Container)
                                Panel_AddForm(panel_Container, Form_table[i]);

                                // The form is shown before its size and location are applied, and
                                // the saved geometry is set afterwards.
                                Form_Show(Form_table[i]);
                                Form_SetSize(Form_table[i], new Size(size_x, size_y));
                                Form_SetLocation(Form_table[i], new Point(location_x, location_y));

                                // The tab control is pushed behind so that the floating window is
                                // drawn above it in the shared container.
                                TabControl_sendToBack(tabControl_Containter);
                                Form_bringToFront(Form_table[i]);

                                // nastavení příkazů Form_table
                                SetCommands(databases_[i], i);

                                // These handlers let the main form react when the user closes a
                                // restored window.
                                Form_table[i].FormClosed += new FormClosedEventHandler(Form_table_Closed);
                                Form_table[i].FormClosing += new FormClosingEventHandler(Form_table_Closing);

                                // activeWindow goes up once per restored window; the tiling
                                // methods divide the work area by this count.
                                activeWindow++;

                                // označení okna jako "otevřené" ve view menu
                                ToolStripMenuItem_Image(menuStrip2, viewToolStripMenuItem, i, Resources.OK);

                                // Column widths apply only to table windows; graph windows have no
                                // dataGridView1.
                                if (!Form_table[i].Name.StartsWith("a"))
                                {
                                    DataGridView_SetColWidth(((Form_Table)Form_table[i]).dataGridView1, 0, col_min);
                                    DataGridView_SetColWidth(((Form_Table)Form_table[i]).dataGridView1, 1, col_max);
                                    DataGridView_SetColWidth(((Form_Table)Form_table[i]).dataGridView1, 2, col_cal);
                                    DataGridView_SetColWidth(((Form_Table)Form_table[i]).dataGridView1, 3, col_msg);
                                }

                                //----------------- Přidaní Tabcontrol modu 

                                if (Settings.Default.TabControlEN)
                                {
                                    // In tab mode each window loses its border and fills a tab
                                    // page named after it, so it appears as a tab instead of a
                                    // floating window.
                                    TabPage newPage = new TabPage(Form_table[i].Name);
                                    Form_BorderStyle(Form_table[i], FormBorderStyle.None);
                                    Form_Dock(Form_table[i], DockStyle.Fill);

                                    newPage.Name = Form_table[i].Name;
                                    newPage.Text = Form_table[i].Text;
                                    newPage.BackColor = Color.Transparent;
                                    TabControl_AddTabPage(tabControl_Containter, newPage);

                                    TabPage_AddControl(newPage, Form_table[i]);
                                }
                            }
                            // This break ends the search over saved entries once the matching
                            // layout has been applied.
                            break;
                        }
                    }
                }
            }
            catch
            {

            }
        }
        //------------------------------------------------------------------------------------------------------  
        private void set_view()
        {
            // v případě, že není otevřen žádný form záložka se neztvoří => dochází k chybě v programu
            if (activeWindow < 1) return;

            // Reapplies the saved geometry to windows that are already open; no windows are
            // created here, unlike in load_view.
            if (Settings.Default.Windows != null)
            {
                string current_version = "";
                try
                {
                    // The version key comes from the status label when it has at least 6
                    // characters, otherwise from lastDatabase; for example "12345678" gives
                    // "1256". If neither is long enough, nothing is restored.
                    if (!(toolStripStatusLabelDatabaseVersion.Text.Length < 6))
                        current_version = toolStripStatusLabelDatabaseVersion.Text.Substring(0, 2) + toolStripStatusLabelDatabaseVersion.Text.Substring(4, 2);
                    else if (!(lastDatabase.Length < 6))
                        current_version = lastDatabase.Substring(0, 2) + lastDatabase.Substring(4, 2);
                    else return;
                }
                catch { return; }

                //---------------------------
                // Reset rozměrů oken
                //---------------------------
                for (int j = 0; j < Form_table.Length; j++)
                {
                    // Windows that are not Sizable are the borderless tab-hosted ones. They are
                    // brought back to a normal, sizable, undocked state inside panel_Container
                    // before their saved geometry is applied.
                    if (Form_table[j] != null && Form_table[j].FormBorderStyle != FormBorderStyle.Sizable)
                    {
                        Form_WindowState(Form_table[j], FormWindowState.Normal);
                        Form_BorderStyle(Form_table[j], FormBorderStyle.Sizable);
                        Form_Dock(Form_table[j], DockStyle.None);
                        Panel_AddForm(panel_Container, Form_table[j]);
                        Form_Show(Form_table[j]);
                        Form_bringToFront(Form_table[j]);
                        TabControl_sendToBack(tabControl_Containter);
                    }
                }

                // The page count is read once because each Remove shrinks the collection. The loop
                // then removes the selected tab that many times.
                int j_end = tabControl_Containter.TabPages.Count;
                for (int j = 0; j < j_end; j++)
                {
                    tabControl_Containter.TabPages.Remove(tabControl_Containter.SelectedTab);
                }

                //---------------------------
                // Set nového rozložení oken
                //---------------------------
                string[] split;
                // Each saved index must point at an open window in Form_table, because size and
                // location are applied to it as it stands.
                for (int j = 0; j < Settings.Default.Windows.Count; j++)
                {
                    if (Settings.Default.Windows[j].StartsWith(current_version))
                    {
                        string[] parameters = Settings.Default.Windows[j].Split(new string[] { ";;" }, StringSplitOptions.None);
                        for (int k = 1; k < parameters.Length; k++)
                        {
                            split = parameters[k].Split(';');

                            int i = int.Parse(split[0]);
                            int size_x = int.Parse(split[1]);
                            int size_y = int.Parse(split[2]);
                            int location_x = int.Parse(split[3]);
                            int location_y = int.Parse(split[4]);

                            // Only size and location are restored here; column widths and tab mode
                            // from the saved record are not applied.
                            Form_SetSize(Form_table[i], new Size(size_x, size_y));
                            Form_SetLocation(Form_table[i], new Point(location_x, location_y));

                            TabControl_sendToBack(tabControl_Containter);
                            Form_bringToFront(Form_table[i]);
                        }
                        // As in load_view, only the first entry with the matching version prefix
                        // is applied.
                        break;
                    }
                }
            }
        }
        //---------------------------------------------------------------------------------------------------------------------------    
        //---------------------------------------------------------------------------------------------------------------------------    
        //---------------------------------------------------------------------------------------------------------------------------    
        // Kontrola SW klice a nalezení nejvyšší úrovně práv (včetně funkčnosti HW klíče)
        public void nacti_HW_klic(bool vypniSWklic)
        {
            // A login with the default feature serves only to read the key's session information
            // and its id. Later logins decide the user level.
            Aladdin.HASP.HaspFeature feature = Aladdin.HASP.HaspFeature.Default;
            Aladdin.HASP.Hasp hasp = new Aladdin.HASP.Hasp(feature);
            Aladdin.HASP.HaspStatus status;

            string[] datagram;
            string info = "";
            string idKey = "";

            // status is overwritten twice. Only the result of GetSessionInfo decides whether the
            // key id is parsed from sessionInfo.
            status = hasp.Login(vendor_code, scope);

            status = Hasp.GetInfo(scope, queryFormat, vendor_code, ref info);

            string sessionInfo = "";
            status = hasp.GetSessionInfo(Hasp.KeyInfo, ref sessionInfo);

            // číslo pro kontrolu zda je třeba znova aktualizovat jména parametrů
            string keyNumber = toolStripStatusLabelKeyNumber.Text;

            // The key id is the text after the first "<haspid>" tag, up to the next '<'. For
            // example "...<haspid>123</haspid>..." yields "123".
            datagram = sessionInfo.Split(new string[] { "<haspid>" }, StringSplitOptions.None);

            if (status == HaspStatus.StatusOk)
            {
                idKey = datagram[1].Split('<')[0];
            }

            //vývojářský klíč
            feature = Aladdin.HASP.HaspFeature.FromFeature(3);

            // Feature 3 is tried first. When it logs in, the user level becomes 3 with the
            // software key enabled, and no device-specific feature is checked.
            hasp = new Aladdin.HASP.Hasp(feature);
            status = hasp.Login(vendor_code, scope);

            // vývojářský klíč
            if (status == HaspStatus.StatusOk)
            {
                user = 3;// uživatel = TORDAREX
                SWkey_EN = true;
                toolStripStatusLabelKeyNumber.Text = idKey;

            }

            //------------------------------------------------------------------------------------------------------
            else
            {
                // Dosazení pro platné verze
                if (!(toolStripStatusLabelDatabaseVersion.Text.Length < 6))
                {
                    // The device feature number comes from characters 4–5 of the database version
                    // plus an offset. For example, "07" gives 57 when the device version starts
                    // with "220101", otherwise 107.
                    int feature_device = int.Parse(toolStripStatusLabelDatabaseVersion.Text.Substring(4, 2));

                    string deviceVersion;

                    // With com_protocol 0 the device version is read from loaded file data
                    // (loadData_deviceVersion); otherwise it comes from the connected device's
                    // status label.
                    if (com_protocol != 0)
                        deviceVersion = toolStripStatusLabelDeviceVersion.Text;
                    else
                        deviceVersion = loadData_deviceVersion;

                    if (deviceVersion.StartsWith("220101"))
                    {
                        feature_device += 50;
                    }
                    // základní featura
                    else
                    {
                        feature_device += 100; //je nutné aby databáze korespondovala s featurou
                    }

                    // Použitá verze databáze je priorizována druhem používaného SW klíče HASP = > web EN..
                    feature = Aladdin.HASP.HaspFeature.FromFeature(feature_device);
                    hasp = new Aladdin.HASP.Hasp(feature);
                    status = hasp.Login(vendor_code, scope);

                    // Admin and service levels are checked only after the device feature logs in.
                    // Feature 2 gives level 2, then feature 1 gives level 1, and if neither logs
                    // in the level is 0 and the key number is cleared.
                    if (status == HaspStatus.StatusOk)
                    {
                        //admin licence
                        feature = Aladdin.HASP.HaspFeature.FromFeature(2);
                        hasp = new Aladdin.HASP.Hasp(feature);
                        status = hasp.Login(vendor_code, scope);

                        // admin licence OK
                        if (status == HaspStatus.StatusOk)
                        {
                            user = 2; // uživatel = Admin
                            toolStripStatusLabelKeyNumber.Text = idKey;
                        }
                        else
                        {
                            // Servisní licence
                            feature = Aladdin.HASP.HaspFeature.FromFeature(1);
                            hasp = new Aladdin.HASP.Hasp(feature);
                            status = hasp.Login(vendor_code, scope);

                            if (status == HaspStatus.StatusOk)
                            {
                                user = 1; // uživatel = Service
                                toolStripStatusLabelKeyNumber.Text = idKey;
                            }
                            else
                            {
                                user = 0; // uživatel = User
                                toolStripStatusLabelKeyNumber.Text = "";
                            }
                        }

                        // Vzduchotechnický klíč
                        feature = Aladdin.HASP.HaspFeature.FromFeature(11);

                        hasp = new Aladdin.HASP.Hasp(feature);
                        status = hasp.Login(vendor_code, scope);

                        if (status == HaspStatus.StatusOk)
                        {
                            SWkey_EN = true;
                        }
                        else
                        {
                            SWkey_EN = false;
                        }
                    }
                    // v tomhle se resetuje, že se nenajde HW klíč
                    else
                    {
                        // Without the device feature the user drops to level 0, even if a key is
                        // present. The cleared key number is what the 5-second check sees as a
                        // removed key.
                        user = 0; // uživatel = User
                        toolStripStatusLabelKeyNumber.Text = "";
                        SWkey_EN = false;
                    }
                }
                else
                {
                    // A version label shorter than 6 characters gives no feature number, so the
                    // state falls back to level 0 with no key number.
                    user = 0; // uživatel = User
                    toolStripStatusLabelKeyNumber.Text = "";
                    SWkey_EN = false;
                }
            }

            // Text lišty
            switch (user)
            {
                // Levels map to captions as 0→labels[17], 1→labels[20], 2→labels[19] and
                // 3→labels[18]; any other value shows "Error".
                case 0: 
                    toolStripStatusLabelUser.Text = labels[17];
                    break;
                case 1:
                    toolStripStatusLabelUser.Text = labels[20];
                    break;
                case 2:
                    toolStripStatusLabelUser.Text = labels[19];
                    break;
                case 3:
                    toolStripStatusLabelUser.Text = labels[18];
                    break;
                default:
                    toolStripStatusLabelUser.Text = "Error";
                    break;
            }

            // tordaRex menu
            if (user == 3) tordaRexToolStripMenuItem.Visible = true; else tordaRexToolStripMenuItem.Visible = false;

            // Button pro exchange oblasti nastavení
            if (user > 0)
                ToolStripMenuItem_Enabled(menuStrip2, controlUnitExchangeToolStripMenuItem, true);
            else
                ToolStripMenuItem_Enabled(menuStrip2, controlUnitExchangeToolStripMenuItem, false);

            // The two software-key menu entries are shown only when SWkey_EN was set by feature 3
            // or feature 11.
            if (SWkey_EN)
            {
                ToolStripMenuItem_Visible(menuStrip2, saveSWKeyToolStripMenuItem, true);
                ToolStripMenuItem_Visible(menuStrip2, setSWKeyToolStripMenuItem, true);
            }
            else
            {
                ToolStripMenuItem_Visible(menuStrip2, saveSWKeyToolStripMenuItem, false);
                ToolStripMenuItem_Visible(menuStrip2, setSWKeyToolStripMenuItem, false);
            }

            // vypnutí SW HP klíče
            if (vypniSWklic)
            {
                // Only the call from Main_Load passes true; the 5-second timer passes false and so
                // leaves the software key state alone.
                SWkeyActive = false;
                sWKeyActiveToolStripMenuItem.Image = null;
            }

            // aktualizování jmen parametrů
            if (!keyNumber.Equals(toolStripStatusLabelKeyNumber.Text))
            {
                // Aktivace práv na přípravku
                for (int i = 0; i < Form_table.Length; i++)
                {
                    // A changed key number means the rights changed, so every open table window
                    // reloads; graph windows are skipped.
                    if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                    {
                        ((Form_Table)Form_table[i]).Reload();
                    }
                }

                // Pokud existují data, parametry se vrací, nezobrazují se chybová hlášení
                if (com_protocol == 0 && loadData != null)
                {
                    // With no connection (com_protocol 0) but loaded file data, the windows are
                    // refilled from DBs so that the rights-dependent view matches the new level.
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null) DisplayParams(DBs[i], i);
                    }
                }

                // SaveLockEN is cleared whenever the key number differs from the one read at the
                // start of this call.
                SaveLockEN = false;
            }
        }
        //---------------------------------------------------------------------------------------------------------------------------    
        // k porovnáni verze
        private string verzeZarizeniPar()
        {
            // Returns six characters from index 8 of the first loadData record that starts with
            // "6500". For example "6500XXXX220101..." gives "220101". No loaded data, no such
            // record, or a record too short all give "".
            try
            {
                if (loadData != null)
                {
                    for (int i = 0; i < loadData.Length; i++)
                    {
                        if (loadData[i].StartsWith("6500"))
                            return loadData[i].Substring(8, 6);
                    }
                }
                return "";
            }
            catch
            {
                return "";
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void connectLast()
        {
            // Nutná specifikace RS232, poslední komunikace reagovala s aplikací, a nemusí být pochopitelná
            switch (Settings.Default.last_protocol)
            {
                // COM_PROT_SERIAL reconnects serial on the saved port and COM_PROT_BLUETOOTH
                // reconnects Bluetooth. Any other value connects nothing.
                case COM_PROT_SERIAL: // COM
                    // The saved COM port is reused; the second argument is false here, as it is
                    // for the Bluetooth autoConnect below.
                    SerialConnection.connect(Settings.Default.COM_port, false);
                    break;

                case COM_PROT_BLUETOOTH: // BT
                    // BluetoothConnection is null when its form failed to build in Main_Load, so a
                    // saved Bluetooth choice then connects nothing.
                    if (BluetoothConnection != null) BluetoothConnection.autoConnect(false);
                    break;
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private Image resizeImage(Image imgToResize, Size size)
        {
            // The Bitmap constructor draws the source scaled to the given size into a new image;
            // the source image is left as it was.
            return new Bitmap(imgToResize, size);
        }
        //------------------------------------------------------------------------------------------------------   
        private void horizontal()
        {
            // Tiling switches tab mode off in settings and removes its menu check, since windows
            // are taken out of their tab pages below.
            Settings.Default.TabControlEN = false;
            tabControlToolStripMenuItem.Image = null;


            // Buildin - Vringtofront parametry x a y panelu by neměli být 0, pomocí metody Form_bringToFront(System.Windows.Forms.Form p) se to zařídí.
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                    Form_table[i].WindowState = FormWindowState.Normal;// form se nesmí nacházet v maximalizovaném stavu, nebo v minimalizovaném
            }

            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                {
                    // Every window is made sizable, undocked and re-added to panel_Container,
                    // which brings tab-hosted windows back as floating windows.
                    if (Form_table[i].FormBorderStyle != FormBorderStyle.Sizable) Form_table[i].FormBorderStyle = FormBorderStyle.Sizable;
                    Form_table[i].Dock = DockStyle.None;

                    // Přidaní vytvořeného formu do workspace vnitřního okna (panel_Container)
                    panel_Container.Controls.Add(Form_table[i]);

                    Form_table[i].Show();
                    Form_table[i].BringToFront();

                    // Ajistí že nebude mít stejnou souřadnici jako záložky
                    if (Form_table[i].Location.Y == 0)
                        Form_table[i].Location = new Point(30, 30);

                    tabControl_Containter.SendToBack();
                }
            }

            // Odstranění všech stránek 
            int countPages = tabControl_Containter.TabPages.Count;
            // The page count is read once, and then the currently selected page is removed that
            // many times until the tab control is empty.
            for (int i = 0; i < countPages; i++)
                tabControl_Containter.TabPages.Remove(tabControl_Containter.SelectedTab);

            //-------------------------------------------------------------------

            int cWidth = tabControl_Containter.Size.Width;
            int cHeight = tabControl_Containter.Size.Height;
            int countDock = 0;
            int oknox = 0, oknoy = 0;

            // spočte okna která se nachází v maximalizaci
            for (int i = 0; i < Form_table.Length; i++)
            {
                // countDock counts borderless windows; windows left borderless are kept out of the
                // tiling.
                if (Form_table[i] != null && Form_table[i].FormBorderStyle == FormBorderStyle.None)
                {
                    countDock++;
                }
            }

            // ošetření pokud je maximalizováno
            if (activeWindow - countDock == 0)
            {
                return;
            }

            // pokud existuje méně než 4 okna 
            if (activeWindow - countDock < 4)
            {
                // Fewer than four windows are stacked full width. For example, height 600 with 3
                // windows gives 200 px each, at y = 0, 200 and 400.
                cHeight /= (activeWindow - countDock);// podělí pracovní oblast počtem oken
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].FormBorderStyle != FormBorderStyle.None)
                    {
                        Form_table[i].Size = new Size(cWidth, cHeight);
                        Form_table[i].Location = new Point(oknox, oknoy);
                        oknoy += cHeight;
                    }
                }
            }

            // více než 3 okna
            // změna počtu oken na mřížku
            else
            {
                // Four or more windows form two rows of half height. With 5 windows and width 900:
                // s = 2 and a = 3, so w = 450 and h = 300. The first row holds two windows at x =
                // 0 and 450. When x reaches 900 the second row starts, holding three windows of
                // 300 px at x = 0, 300 and 600.
                int s = (activeWindow - countDock) / 2;
                int a = s;
                if (activeWindow % 2 != 0) a++;

                cHeight /= 2;
                int w = cWidth / s;
                int h = cWidth / a;
                int change = w;

                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].FormBorderStyle != FormBorderStyle.None)
                    {
                        // The 10 px margin starts the second row once the next window would begin
                        // at or within 10 px of the right edge.
                        if (oknox + 10 >= cWidth) // ošetření malého panelu
                        {
                            change = h;
                            oknox = 0;
                            oknoy = cHeight;
                        }
                        Form_table[i].Size = new Size(change, cHeight);
                        Form_table[i].Location = new Point(oknox, oknoy);
                        oknox += change;
                    }
                }
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void vertical()
        {
            // Same preparation as horizontal: tab mode is switched off, and every window is made
            // normal, sizable and floating in panel_Container.
            Settings.Default.TabControlEN = false;
            tabControlToolStripMenuItem.Image = null;


            // Buildin - Vringtofront parametry x a y panelu by neměli být 0, pomocí metody Form_bringToFront(System.Windows.Forms.Form p) je se to zařídí.
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                    Form_table[i].WindowState = FormWindowState.Normal;// form se nesmí nacházet v maximalizovaném stavu, nebo v minimalizovaném
            }            

            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                {
                    if (Form_table[i].FormBorderStyle != FormBorderStyle.Sizable) Form_table[i].FormBorderStyle = FormBorderStyle.Sizable;
                    Form_table[i].Dock = DockStyle.None;

                    // Přidaní vytvořeného formu do workspace vnitřního okna (panel_Container)
                    panel_Container.Controls.Add(Form_table[i]);

                    Form_table[i].Show();
                    Form_table[i].BringToFront();

                    // Ajistí že nebude mít stejnou souřadnici jako záložky
                    if (Form_table[i].Location.Y == 0)  
                        Form_table[i].Location = new Point(30, 30);                 

                    // The tab control goes behind each window as it is re-added, so the windows
                    // stay visible above it.
                    tabControl_Containter.SendToBack();
                }
            }

            // Odstranění všech stránek 
            int countPages = tabControl_Containter.TabPages.Count;
            // Removes every tab page using the count read before removal starts.
            for (int i = 0; i < countPages; i++)
                tabControl_Containter.TabPages.Remove(tabControl_Containter.SelectedTab);

            //-------------------------------------------------------------------

            int cWidth = tabControl_Containter.Size.Width;
            int cHeight = tabControl_Containter.Size.Height;
            int countDock = 0;
            int oknox = 0, oknoy = 0;

            // spočte okna která se nachází v maximalizaci
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null && Form_table[i].FormBorderStyle == FormBorderStyle.None)
                {
                    countDock++;
                }
            }

            // ošetření pokud je maximalizováno
            if (activeWindow - countDock == 0)
            {
                return;
            }

            // pokud existuje méně než 5 oken 
            if (activeWindow - countDock < 5)
            {
                // Up to four windows sit side by side at full height. For example, width 800 with
                // 4 windows gives 200 px each, at x = 0, 200, 400 and 600.
                cWidth /= ((activeWindow - countDock));// podělí pracovní oblast počtem oken
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].FormBorderStyle != FormBorderStyle.None)
                    {
                        Form_table[i].Size = new Size(cWidth, cHeight);
                        Form_table[i].Location = new Point(oknox, oknoy);
                        oknox += cWidth;
                    }
                }
            }
            // více než 4 okna
            // změna počtu oken na mřížku
            else
            {
                // Five or more windows form two columns of half width. With 5 windows and height
                // 600: w = 300 and h = 200. The first column holds windows at y = 0 and 300; at y
                // = 600 the test passes, and the second column holds three 200 px windows at y =
                // 0, 200 and 400.
                int s = (activeWindow - countDock) / 2;
                int a = s;
                if (activeWindow % 2 != 0) a++;

                cWidth /= 2;
                int w = cHeight / s;
                int h = cHeight / a;
                int change = w;

                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].FormBorderStyle != FormBorderStyle.None)
                    {
                        // The column switches when the next window would start within 10 px of the
                        // height minus half the current window height. That is 600 − 150 = 450 for
                        // the 300 px windows in the example above.
                        if (oknoy + 10 >= cHeight - (change/2)) // ošetření malého panelu
                        {
                            change = h;
                            oknoy = 0;
                            oknox = cWidth;
                        }
                        Form_table[i].Size = new Size(cWidth, change);
                        Form_table[i].Location = new Point(oknox, oknoy);
                        oknoy += change;
                    }
                }
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void autosize()
        {
            // For each table window, visible columns are measured from last to first. Each one is
            // sized by DisplayedCells, the measured width is read, and then the width is fixed
            // with AutoSizeMode None so it stays put. Column 1 is kept at least 120 px wide; for
            // example, a measured 90 becomes 120.
            int width = 0;
            int colum = 65535;
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null && !(Form_table[i].Name.StartsWith("a")))
                {
                    for (int j = ((Form_Table)Form_table[i]).dataGridView1.Columns.Count - 1; j >= 0; j--)
                    {
                        if (((Form_Table)Form_table[i]).dataGridView1.Columns[j].Visible)
                        {
                            ((Form_Table)Form_table[i]).dataGridView1.Columns[j].AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
                            width = ((Form_Table)Form_table[i]).dataGridView1.Columns[j].Width;
                            ((Form_Table)Form_table[i]).dataGridView1.Columns[j].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                            if (j == 1 && width < 120) width = 120;
                            ((Form_Table)Form_table[i]).dataGridView1.Columns[j].Width = width;
                            // After the loop, colum holds the lowest-index visible column, which
                            // gets a brief Fill pass below before it is fixed again.
                            colum = j;
                        }
                    }
                    ((Form_Table)Form_table[i]).dataGridView1.Columns[colum].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    ((Form_Table)Form_table[i]).dataGridView1.Columns[colum].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                }
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void cascade()
        {
            // Cascading also switches tab mode off and brings every window back as a normal,
            // sizable, floating window before the windows are staggered.
            Settings.Default.TabControlEN = false;
            tabControlToolStripMenuItem.Image = null;


            // Buildin - Vringtofront parametry x a y panelu by neměli být 0, pomocí metody Form_bringToFront(System.Windows.Forms.Form p) je se to zařídí.
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                    Form_table[i].WindowState = FormWindowState.Normal;// form se nesmí nacházet v maximalizovaném stavu, nebo v minimalizovaném
            }            

            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                {
                    if (Form_table[i].FormBorderStyle != FormBorderStyle.Sizable) Form_table[i].FormBorderStyle = FormBorderStyle.Sizable;
                    Form_table[i].Dock = DockStyle.None;

                    // Přidaní vytvořeného formu do workspace vnitřního okna (panel_Container)
                    panel_Container.Controls.Add(Form_table[i]);

                    Form_table[i].Show();
                    Form_table[i].BringToFront();

                    // Ajistí že nebude mít stejnou souřadnici jako záložky
                    if (Form_table[i].Location.Y == 0)
                        Form_table[i].Location = new Point(30, 30);

                    tabControl_Containter.SendToBack();
                }
            }

            // Odstranění všech stránek 
            int countPages = tabControl_Containter.TabPages.Count;
            for (int i = 0; i < countPages; i++)
                tabControl_Containter.TabPages.Remove(tabControl_Containter.SelectedTab);

            //-------------------------------------------------------------------
            int l = 30;
            // l starts at 30 and grows by 30 per placed window; borderless windows are not moved
            // and do not advance the step.
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null && Form_table[i].FormBorderStyle != FormBorderStyle.None)
                {
                    // Every window gets 400×500 and steps diagonally by 30 pixels. The first one
                    // is placed at (30, 30), the second at twice that, and so on.
                    Form_table[i].Size = new Size(400, 500);
                    Form_table[i].Location = new Point(l, l);
                    l += 30;
                    Form_table[i].BringToFront();
                }
            }
            // After all windows are brought forward, the tab control is sent behind the whole
            // stack once more.
            tabControl_Containter.SendToBack();
        }
        //------------------------------------------------------------------------------------------------------   
        private void toolStripMenuItem_shortcut_cascade_Click(object sender, EventArgs e)
        {
            // The button toggles. A second press calls set_view to go back to the saved layout and
            // clears the highlight; the first press cascades and highlights only the cascade
            // shortcut. CascadeEN, HorizontalEN and VerticalEN are set so that at most one of them
            // is true after the first-press branch.
            if (CascadeEN == true)
            {
                set_view();
                CascadeEN = false;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
            }
            else
            {
                // Only this shortcut sets bringLock on table windows before cascading; the menu
                // handler for cascade does not.
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && !(Form_table[i].Name.StartsWith("a")))
                        ((Form_Table)Form_table[i]).bringLock = true;
                }
                // SaveSettingsEN is held false while the windows are moved and set back to true
                // right after.
                SaveSettingsEN = false;
                cascade();
                SaveSettingsEN = true;
                CascadeEN = true;
                HorizontalEN = false;
                VerticalEN = false;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.GradientActiveCaption;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.Control;                
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void toolStripMenuItem_shortcut_horizontal_Click(object sender, EventArgs e)
        {
            // This works like the cascade shortcut: a second press restores the saved layout
            // through set_view, and a first press tiles in rows, highlights this shortcut and
            // clears the other modes.
            if (HorizontalEN == true)
            {
                set_view();
                HorizontalEN = false;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
            }
            else
            {
                // SaveSettingsEN is false only for the duration of the tiling call.
                SaveSettingsEN = false;
                horizontal();
                SaveSettingsEN = true;
                CascadeEN = false;
                HorizontalEN = true;
                VerticalEN = false;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.GradientActiveCaption;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.Control;               
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void toolStripMenuItem_shortcut_vertical_Click(object sender, EventArgs e)
        {
            // A second press restores the saved layout; a first press tiles in columns and makes
            // vertical the only highlighted layout mode.
            if (VerticalEN == true)
            {
                set_view();
                VerticalEN = false;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
            }
            else
            {
                // SaveSettingsEN is switched off around the column layout in the same way as for
                // the other layouts.
                SaveSettingsEN = false;
                vertical();
                SaveSettingsEN = true;
                CascadeEN = false;
                HorizontalEN = false;
                VerticalEN = true;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.GradientActiveCaption;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.Control;
            }
        }
        //------------------------------------------------------------------------------------------------------   
        private void toolStripMenuItem_shortcut_autosize_Click(object sender, EventArgs e)
        {
            // SaveSettingsEN is cleared during the column-width pass and restored afterwards; no
            // layout flags or highlights change here.
            SaveSettingsEN = false;
            autosize();
            SaveSettingsEN = true;
        }
        //------------------------------------------------------------------------------------------------------   
        private void cascadeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This works like the cascade shortcut, except that no bringLock is set on the table
            // windows before cascade runs.
            if (CascadeEN == true)
            {
                set_view();
                CascadeEN = false;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
            }
            else
            {
                SaveSettingsEN = false;
                cascade();
                SaveSettingsEN = true;
                CascadeEN = true;
                HorizontalEN = false;
                VerticalEN = false;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.GradientActiveCaption;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.Control;
            }
        }
    }
}
