/*
 * Handles the main window's menu and dialog actions. It imports a database file into a Databases
 * folder under the working directory and rebinds the open windows to the reloaded tables. It saves
 * the layout of open child windows into user settings, toggles display modes, and writes and reads
 * SW key files. Form_table, DBs, databases, databases_ and SWkeyValues all share one index per
 * database. A window whose Name starts with "a" is always a Form_graf, and any other window is a
 * Form_Table with a grid. SW key files pass through SWkey_code and SWKey_decode line by line,
 * using each line's index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization;
using System.Windows.Forms.DataVisualization.Charting;
using Microsoft.Win32;
using System.Drawing.Printing;

namespace FenviRa
{
    public partial class Main : Form
    {
        /// <summary>
        /// Runs when a file is accepted in the import dialog. It copies the file into the Databases
        /// folder under its own file name, then reloads the databases and menus and rebinds each
        /// open window to the table at its index. For example, picking C:\x\params.db copies it to
        /// &lt;cwd&gt;\Databases\params.db.
        /// </summary>
        private void openFileDialog_importDatabase_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
            // The folder is created before the copy so File.Copy does not fail on a missing target
            // directory.
            bool databasesExist = Directory.Exists(Directory.GetCurrentDirectory() + @"\Databases");
            if (databasesExist == false) Directory.CreateDirectory(Directory.GetCurrentDirectory() + @"\Databases");

                // pokud neplati podminka je uz databaze naimportovana a potrebuju prepsat na stejne jmeno
                File.Copy(openFileDialog_importDatabase.FileName, (Directory.GetCurrentDirectory() + @"\Databases\" +
                    openFileDialog_importDatabase.FileName.Split('\\', '/').Last()));
                // This point is reached only after a first-time copy succeeds; the overwrite
                // branch below shows the same message.
                ShowErrorDialog(labels[0], labels[13],3);
        }
            catch (Exception ex)
            {
                try
                {
                // File.Copy without overwrite throws when a file of that name already exists, so
                // this branch deletes it and copies again; a second failure only shows an error.
                // A file picked in the Databases folder itself is that file and already imported.
                if (!Path.GetDirectoryName(Path.GetFullPath(openFileDialog_importDatabase.FileName)).Equals(Path.GetFullPath("Databases"), StringComparison.OrdinalIgnoreCase))
                {
                File.Delete(Directory.GetCurrentDirectory() + @"\Databases\" +
                    openFileDialog_importDatabase.FileName.Split('\\', '/').Last());
                File.Copy(openFileDialog_importDatabase.FileName, (Directory.GetCurrentDirectory() + @"\Databases\" +
                    openFileDialog_importDatabase.FileName.Split('\\', '/').Last()));
                }
                    // This message is also shown when the picked file already sits in the
                    // Databases folder and nothing was copied.
                    ShowErrorDialog(labels[0], labels[13], 3);
                }
                catch
                {
                    // Shown when the delete or the second copy throws; the reload block below
                    // still runs afterwards.
                    ShowErrorDialog(labels[4], labels[40], 0);
                }
            }
            // The reload steps run whether or not the copy worked, and any exception in them is
            // swallowed by the empty catch.
            try
            {  
                LoadDBs();
                BuildMenuItems();  
                    // Window i gets DBs[i]. The "a" name prefix decides whether the window is cast
                    // to Form_Table or to Form_graf, because the two types are not
                    // interchangeable.
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null && Form_table[i].Name.StartsWith("a") == false)
                            ((Form_Table)Form_table[i]).DB = DBs[i];
                        if (Form_table[i] != null && Form_table[i].Name.StartsWith("a") == true)
                            ((Form_graf)Form_table[i]).DB = DBs[i];
                    }
                    findStateCMD();
                    // ReOpen runs on a separate thread, so this handler continues straight to the
                    // version label while the windows are being rebuilt.
                    Thread t = new Thread(new ThreadStart(ReOpen));
                    t.Start();                    
                    // The database version is read from column 5 of the first row of the last
                    // table in DBs; saveSWkey writes the same value into a key's head.
                    string version = DBs[DBs.Count-1].Rows[0][5].ToString();
                    toolStripStatusLabelDatabaseVersion.Text = version;
                    ActivateZalohaView();
                
            }
            catch
            {}
        }
        /// <summary>
        /// Closes every open child window and removes every tab, then calls load_view to build the
        /// view again. It does nothing when com_protocol is COM_PROT_OFFLINE.
        /// </summary>
        private void ReOpen()
        {
            // With com_protocol 0 the method stops here and the open windows stay.
            if (com_protocol == COM_PROT_OFFLINE) return;
            // While SaveLockEN is true, any call to SaveWindowSettings returns without saving, so
            // the teardown cannot overwrite the stored layout.
            SaveLockEN = true;
            
            for (int i = 0; i < databases.Length; i++)
            {                
                if (Form_table[i] != null) Form_Close(Form_table[i]);
            }
            foreach (TabPage tabpage in tabControl_Containter.TabPages)
            {
                TabControl_RemoveTabPage(tabControl_Containter, tabpage);
            }
            // The lock is released before load_view, so the rebuilt view can save its layout
            // again.
            SaveLockEN = false;
            load_view();
        }
        /// <summary>
        /// Closes the serial port first so that connectLast starts from a closed port.
        /// </summary>
        private void ReconnectSerial()
        {
            SerialConnection.serialPort1.Close();
            connectLast();
        }
        private void CloseSerial()
        {
            SerialConnection.serialPort1.Close();
        }
        /// <summary>
        /// Flips ConfirmChange. The OK image on the menu item mirrors the new value.
        /// </summary>
        private void confirmChangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.ConfirmChange == false)
            {
                confirmChangeToolStripMenuItem.Image = Properties.Resources.OK;
                Properties.Settings.Default.ConfirmChange = true;
            }
            else
            {
                confirmChangeToolStripMenuItem.Image = null;
                Properties.Settings.Default.ConfirmChange = false;
            }
            // Saved immediately, so the choice persists even if the program later exits without
            // another save.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The layout is saved first, while the child windows still exist; after that loadData is
        /// cleared and OnDisconnect(false) is called.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveWindowSettings();
            loadData = null;
            OnDisconnect(false);
        }
        /// <summary>
        /// Builds one layout record for the connected device and stores it in Settings.Windows. It
        /// replaces an existing record with the same four-character prefix or appends a new one.
        /// The record is keyed by characters 0-1 and 4-5 of the device version text, so nothing is
        /// saved while SaveLockEN is set or while that text is shorter than four characters.
        /// </summary>
        private void SaveWindowSettings()
        {
            if (SaveLockEN == true) return;
            if (toolStripStatusLabelDeviceVersion.Text.Length < 4) return;
                //write to Properties.Settings.Default values of opened windows on end of program
                //for set windows loaded from last time when program starts
                try
                {
                    // Forms the device key from the version text. For example, "ABxxCD..." gives
                    // "ABCD;". Any exception in the block is dropped by the empty catch.
                    string save_text = toolStripStatusLabelDeviceVersion.Text.Substring(0, 2) +
                        toolStripStatusLabelDeviceVersion.Text.Substring(4, 2) + ";";
                    String border;
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null)
                        {
                            // "1" marks a borderless window, which is how tab mode shows windows.
                            if (Form_table[i].FormBorderStyle == FormBorderStyle.None) border = "1"; else border = "0";
                            string index; string width; string height; string x;
                            String col1 = " "; String col2 = " "; String col3 = " "; String col4 = " ";
                            index = i.ToString();
                            width = Form_table[i].Size.Width.ToString();
                            height = Form_table[i].Size.Height.ToString();
                            x = Form_table[i].Location.X.ToString();
                            String y = Form_table[i].Location.Y.ToString();

                            // Graph windows have no grid, so their four column fields stay a
                            // single space each.
                            if (Form_table[i].Name.StartsWith("a") == false)
                            {
                                col1 = ((Form_Table)Form_table[i]).dataGridView1.Columns[0].Width.ToString();
                                col2 = ((Form_Table)Form_table[i]).dataGridView1.Columns[1].Width.ToString();
                                col3 = ((Form_Table)Form_table[i]).dataGridView1.Columns[2].Width.ToString();
                                col4 = ((Form_Table)Form_table[i]).dataGridView1.Columns[3].Width.ToString();
                            }

                            // Each open window appends
                            // ";index;width;height;x;y;border;c1;c2;c3;c4;". For example, window 2
                            // at 400x500, located at 30,60, bordered, with columns 100,80,60,50
                            // adds ";2;400;500;30;60;0;100;80;60;50;". Because the prefix already
                            // ends in ';', the prefix and the first window are separated by ";;".
                            save_text = save_text + ";" + index + ";" + width + ";" + height + ";" + x + ";" + y + ";" + border +
                                ";" + col1 + ";" + col2 + ";" + col3 + ";" + col4 + ";";
                        }
                    }

                    // On first use the Windows collection in settings can be null, so it is
                    // created before any lookup.
                    if (Properties.Settings.Default.Windows == null) Properties.Settings.Default.Windows = new System.Collections.Specialized.StringCollection();

                    bool update = false;
                    for (int j = 0; j < Properties.Settings.Default.Windows.Count; j++)
                    {
                        // Matching on the first four characters keeps one record per device key.
                        // The trailing ';' is cut off before the record is stored.
                        if (Properties.Settings.Default.Windows[j].StartsWith(save_text.Substring(0, 4)))
                        {
                            update = true;
                            Properties.Settings.Default.Windows[j] = save_text.Substring(0, save_text.Length - 1);
                            break;
                        }
                    }
                    if (update == false)
                    {
                        Properties.Settings.Default.Windows.Add(save_text.Substring(0, save_text.Length - 1));
                    }
                    Properties.Settings.Default.Save();
                }
                catch (Exception ex)
                {
                }
            
        }
        /// <summary>
        /// Toggles rawData and shows or hides grid column 4 in every open table window, leaving
        /// graph windows alone. Windows opened later are not changed by this handler.
        /// </summary>
        private void rawDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (rawData)
            {
                rawData = false;
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].Name.StartsWith("a") == false)
                        ((Form_Table)Form_table[i]).dataGridView1.Columns[4].Visible = false;
                }
                rawDataToolStripMenuItem.Image = null;
            }
            else
            {
                rawData = true;
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].Name.StartsWith("a") == false)
                        ((Form_Table)Form_table[i]).dataGridView1.Columns[4].Visible = true;
                }
                rawDataToolStripMenuItem.Image = Properties.Resources.OK;
            }
        }
        /// <summary>
        /// Toggles measureTime. Both modes write into textBox_receiveTime, so turning this mode on
        /// first switches terminal mode off and clears its menu mark.
        /// </summary>
        private void measureTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (measureTime)
            {
                measureTime = false;
                textBox_receiveTime.Visible=false;
                textBox_receiveTime.Clear();
                measureTimeToolStripMenuItem.Image = null;
            }
            else
            {
                terminalEN = false;
                textBox_receiveTime.Clear();
                enableToolStripMenuItem.Image = null;

                measureTime = true;
                textBox_receiveTime.Visible = true;
                measureTimeToolStripMenuItem.Image = Properties.Resources.OK;
            }
        }
        /// <summary>
        /// When the mode is off, BeginInvoke queues a block that resets SWkeyLevel and shows the
        /// level dialog. If levelDialogResultOK is set, the block shows column 5 in each table
        /// window, reloads it, and clears SWkeyValues at every index, graph windows included,
        /// before marking the mode on. When the mode is on, column 5 is hidden and the flag is
        /// cleared.
        /// </summary>
        private void setSWKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (setSWkeyEN == false)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    SWkeyLevel = 0;
                    SWkeyLevelDialog.ShowDialog();
                    while (Application.OpenForms.OfType<Form_SWkeyLevel>().Any())
                    { }
                    if (levelDialogResultOK == true)
                    {
                        for (int format = 0; format < Form_table.Length; format++)
                        {
                            if (Form_table[format] != null && Form_table[format].Name.StartsWith("a") == false)
                            {
                                ((Form_Table)Form_table[format]).dataGridView1.Columns[5].Visible = true;
                                ((Form_Table)Form_table[format]).Reload();
                            }
                            // With the stored line cleared, saveSWkey rebuilds this database's
                            // line from DBs using the newly chosen SWkeyLevel.
                            SWkeyValues[format] = null;
                        }
                        setSWkeyEN = true;
                        setSWKeyToolStripMenuItem.Image = Properties.Resources.OK;
                    }
                }));
            }
            else
            {
                for (int format = 0; format < Form_table.Length; format++)
                {
                    if (Form_table[format] != null && Form_table[format].Name.StartsWith("a") == false)
                        ((Form_Table)Form_table[format]).dataGridView1.Columns[5].Visible = false;
                }
                setSWkeyEN = false;
                setSWKeyToolStripMenuItem.Image = null;
            }
        }
        /// <summary>
        /// Shows SWkey_dialog, then always leaves set mode: the flag goes off, column 5 is hidden
        /// in table windows and the menu mark is removed, whatever the dialog returned.
        /// </summary>
        private void saveSWKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SWkey_dialog.ShowDialog();
            setSWkeyEN = false;
            for (int format = 0; format < Form_table.Length; format++)
            {
                if (Form_table[format] != null && Form_table[format].Name.StartsWith("a") == false)
                    ((Form_Table)Form_table[format]).dataGridView1.Columns[5].Visible = false;
            }
            setSWKeyToolStripMenuItem.Image = null;
        }
        /// <summary>
        /// This machine's UUID as WMI reports it; SW keys and parameter files carry it.
        /// </summary>
        public string getUUID()
        {
            // With several result rows the last UUID is kept; with no rows the result stays the
            // empty string.
            string uuid = "";
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct");
            foreach (System.Management.ManagementBaseObject mo in searcher.Get())
            {
                uuid = mo["UUID"].ToString();
            }
            return uuid;
        }
        public void saveSWkey(string FileName,string validity)
        {
            ObservableCollection<string> data = new ObservableCollection<string>();
            string line = "";
            // If Language matches none of the five codes, levelNames holds three nulls, so no
            // combo value matches and table lines get no letters.
            string[] levelNames = new string[3];
            //names of access levels shown in the combo boxes of the tables
            switch (Properties.Settings.Default.Language)
            {
                case "EN":
                    levelNames = "Invisible;Visible;Editable".Split(';');
                    break;
                case "CZ":
                    levelNames = "Neviditelné;Viditelné;Editovatelné".Split(';');
                    break;
                case "DE":
                    levelNames = "Unsichtbar;Sichtbar;Bearbeitbar".Split(';');
                    break;
                case "PL":
                    levelNames = "Niewidoczne;Widoczne;Edytowalne".Split(';');
                    break;
                case "RJ":
                    levelNames = "Невидимый;Видимый;Редактируемый".Split(';');
                    break;
            }
            //head: database version, validity, date of last use, date of creation
            line += DBs[DBs.Count - 1].Rows[0][5].ToString();
            line += "[Head]";
            line += validity;
            line += "[Head]";
            // At save time the last-use field is today. loadSWkey later overwrites this field,
            // while the creation timestamp after it is the key that checkCopyOfKey looks up.
            line += DateTime.Now.ToString("yyyyMMdd");
            line += "[Head]";
            line += DateTime.Now.ToString("yyyyMMddHHmmss");
            line += "[Head]";
            data.Add(line);
            //check: machine ID and CU number
            line = "[Check]";
            line += load_proc_ID;
            line += "[Check]";
            line += load_CU_number;
            line += "[Check]";
            data.Add(line);
            for (int i = 0; i < databases.Length; i++)
            {
                line = "";
                // loadSWkey splits each of these lines on ';' and reads the letters from part 1,
                // so database names must not contain ';'.
                line = line + databases_[i] + ";";
                if (Form_table[i] != null && Form_table[i].Name.StartsWith("a") == false)
                {
                    for (int row = 0; row < ((Form_Table)Form_table[i]).dataGridView1.Rows.Count; row++)
                    {
                        // A row's level name becomes N, V or E according to its position in
                        // levelNames; a value matching none of them adds no letter.
                        if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[row].Value.Equals(levelNames[0])) line += "N";
                        if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[row].Value.Equals(levelNames[1])) line += "V";
                        if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[row].Value.Equals(levelNames[2])) line += "E";
                    }
                    data.Add(line);
                }
                else
                {
                    // For a closed or graph window, a stored SWkeyValues line is written
                    // unchanged. Otherwise each row contributes the character at position
                    // SWkeyLevel of its column 2; for example, "abcdef" with SWkeyLevel 2 adds
                    // 'c'.
                    if (SWkeyValues[i] == null)
                    {
                        for (int row = 0; row < DBs[i].Rows.Count; row++)
                        {
                            line += DBs[i].Rows[row][2].ToString()[SWkeyLevel].ToString();
                        }
                        data.Add(line);
                    }
                    else
                    {
                        data.Add(SWkeyValues[i]);
                    }
                }
            }
            for (int i = 0; i < data.Count; i++)
            {
                // The line index is passed as the second argument, and loadSWkey decodes with the
                // same index, so line order must not change between writing and reading.
                data[i] = SWkey_sifra.SWkey_code(data[i], i);
            }
            File.WriteAllLines(FileName, data);
        }
        /// <summary>
        /// Offers the file dialog only when com_protocol is not 0; the key itself is read in the
        /// dialog's FileOk handler.
        /// </summary>
        private void loadSWKeyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (com_protocol != 0)
            {
                openFileDialog_loadSWkey.Title = labels[36];
                openFileDialog_loadSWkey.Filter = "SW key files (*.swk)|*.swk|All files (*.*)|*.*";
                if (openFileDialog_loadSWkey.ShowDialog() == DialogResult.None)
                {
                    ShowErrorDialog(labels[4], labels[7], 1);
                }
            }
            else
            {
                ShowErrorDialog(labels[4], labels[29], 1);
            }
        }

        /// <summary>
        /// loadSWkey runs here, inside FileOk, so it reads the dialog's FileName before the dialog
        /// returns.
        /// </summary>
        private void openFileDialog_loadSWkey_FileOk(object sender, CancelEventArgs e)
        {
            loadSWkey();
        }
        //Set of helpToolStripMenuItem
        private void setHelpText(string text)
        { this.BeginInvoke(new MethodInvoker(() =>
        {
           // Queued with BeginInvoke so the menu text changes on the form's UI thread, whichever
           // thread calls setHelpText.
           helpToolStripMenuItem.Text = text;
        }));
        }
        /// <summary>
        /// Reads and checks a SW key file in this order: database version, machine UUID, CU number,
        /// usage history, validity end and last-use date. A failed check shows a message and
        /// returns before the file or the tables change. Once every check passes, the file is
        /// rewritten with today as the last-use date, and the sixth character of column 2 in each
        /// row is set from the key. An exception such as a short file or a badly formed date shows
        /// labels[22].
        /// </summary>
        private void loadSWkey()
        {//Load SW key to disable part of menu (it create readonly databases)
            try
            {
                string[] LinesFromFile = File.ReadLines(openFileDialog_loadSWkey.FileName).ToArray();
                string[] spliter; //for split string by ';' char
                string databaseVersion; string CUnumberInKey; string KeyNumberInKey;
                DateTime utcDate; DateTime dateLast; DateTime dateCreate;
                
                for (int i = 0; i < LinesFromFile.Length; i++)
                {
                    // Each line is decoded with its own index, matching the index saveSWkey used
                    // for encoding.
                    LinesFromFile[i] = SWkey_sifra.SWKey_decode(LinesFromFile[i], i);
                }
                
                databaseVersion = LinesFromFile[0].Split(new string[] { "[Head]" }, StringSplitOptions.None)[0];
                // Splitting "[Check]A[Check]B[Check]" gives "", A, B and "", so index 1 is the
                // machine ID and index 2 is the CU number.
                CUnumberInKey = LinesFromFile[1].Split(new string[] { "[Check]" }, StringSplitOptions.None)[1];
                KeyNumberInKey = LinesFromFile[1].Split(new string[] { "[Check]" }, StringSplitOptions.None)[2];

                if (databaseVersion.Equals(toolStripStatusLabelDatabaseVersion.Text) == false)
                {
                    ShowErrorDialog(labels[4], labels[23] + databaseVersion, 0);
                    return;
                }

                string readMachineID = getUUID();
                if (CUnumberInKey.Equals(readMachineID) == false)
                {
                    ShowErrorDialog(labels[4], labels[27], 0);
                    return;
                }

                if (KeyNumberInKey.Equals(CUnumber) == false)
                {
                    ShowErrorDialog(labels[4], labels[28], 0);
                    return;
                }

                utcDate = DateTime.Now;
                // The validity field is parsed as a day and moved to 23:59:59, so the key stays
                // usable through the whole of its last day.
                DateTime dateStop = DateTime.ParseExact(LinesFromFile[0].Split(new string[] { "[Head]" }, StringSplitOptions.None)[1], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                dateStop = dateStop.Date;
                dateStop = dateStop.AddHours(23);
                dateStop = dateStop.AddMinutes(59);
                dateStop = dateStop.AddSeconds(59);
                // Despite its name, dateCreate holds the last-use field at midnight; the creation
                // timestamp is parsed on the next line.
                dateCreate = DateTime.ParseExact(LinesFromFile[0].Split(new string[] { "[Head]" }, StringSplitOptions.None)[2], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                DateTime createInKey = DateTime.ParseExact(LinesFromFile[0].Split(new string[] { "[Head]" }, StringSplitOptions.None)[3], "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

                string createKeyS = createInKey.ToString("yyyyMMddHHmmss");
                string dateCreateS = dateCreate.ToString("yyyyMMdd");
                string utcDateS = utcDate.ToString("yyyyMMdd");
                // This check runs before the date checks, so the usage history in settings is
                // already updated when a key is then refused for its date.
                if (!checkCopyOfKey(createKeyS, dateCreateS, utcDateS))
                {
                    ShowErrorDialog(labels[4], labels[WRITE_MAX_MESSAGE_COUNT], 0);
                    return;
                }

               if (utcDate > dateStop)
               {
                    ShowErrorDialog(labels[4], labels[24], 0);
                    return;
               }

               if (utcDate > dateStop)
               {
                    ShowErrorDialog(labels[4], labels[24], 0);
                    return;
               }

               // The current time is earlier than the last-use day recorded in the key, so the key
               // is refused.
               if (utcDate < dateCreate)
                {
                    ShowErrorDialog(labels[26], labels[25], 1);
                    return;
                }
                //Shift validity of SWkey to next user
                string[] splitValidity = LinesFromFile[0].Split(new string[] { "[Head]" }, StringSplitOptions.None);
                LinesFromFile[0] = splitValidity[0];
                LinesFromFile[0]+= "[Head]";
                LinesFromFile[0] += splitValidity[1];
                LinesFromFile[0] += "[Head]";
                LinesFromFile[0] += utcDate.ToString("yyyyMMdd");
                LinesFromFile[0] += "[Head]";
                LinesFromFile[0] += splitValidity[3];
                LinesFromFile[0] += "[Head]";
                string[] WriteToFile = new string[LinesFromFile.Length];
                for (int i = 0; i < LinesFromFile.Length; i++)
                {
                    WriteToFile[i] = SWkey_sifra.SWkey_code(LinesFromFile[i], i);
                }
                File.WriteAllLines(openFileDialog_loadSWkey.FileName, WriteToFile);

                // Key line i patches DBs[i - 2], and letter y of part 1 belongs to row y. Each row
                // keeps the first five characters of column 2 and takes the key letter as the
                // sixth; for example, "abcdeX" with 'V' becomes "abcdeV".
                for (int i = 2; i < LinesFromFile.Length; i++)
                {
                    spliter = LinesFromFile[i].Split(';');
                    for (int y = 0; y < DBs[i - 2].Rows.Count; y++)
                    {
                        string s = DBs[i - 2].Rows[y][2].ToString();
                        // A character other than N, V or E stops the loop with labels[22], and
                        // rows patched before it keep their new value.
                        if (spliter[1][y].Equals('V') || spliter[1][y].Equals('N') || spliter[1][y].Equals('E'))
                        {
                            s = s.Substring(0, 5) + spliter[1][y].ToString();
                            DBs[i - 2].Rows[y][2] = s;
                        }
                        else
                        {
                            //chyba softwarovy klic nemá tvar platný
                            ShowErrorDialog(labels[4], labels[22], 0);
                            return;
                        }
                    }
                }
                // After patching, the key is marked active, the save and set key items are hidden,
                // the user level is set to 5, and the table windows are rebound to the patched DBs
                // and reloaded.
                SWkeyActive = true;
                //SW key is opened
                sWKeyActiveToolStripMenuItem.Image = Properties.Resources.OK;
                tordaRexToolStripMenuItem.Visible = false;
                ToolStripMenuItem_Visible(menuStrip2, saveSWKeyToolStripMenuItem, false);
                ToolStripMenuItem_Visible(menuStrip2, setSWKeyToolStripMenuItem, false);
                sWKeyActiveToolStripMenuItem.Enabled = true;
                //show info
                user = 5;
                toolStripStatusLabelUser.Text = labels[21];
                // The validity end is shown as its text up to the first space, which is its date
                // part in the current culture's format.
                toolStripStatusLabelKeyNumber.Text = dateStop.ToString().Split(' ')[0];
                //show database values
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null && Form_table[i].Name.StartsWith("a") == false)
                    {
                        ((Form_Table)Form_table[i]).DB = DBs[i];
                        ((Form_Table)Form_table[i]).Reload();
                    }
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(labels[4], labels[22], 0);
            }
        }
        /// <summary>
        /// Settings.usedSWkey holds "creationTimestamp;lastDate" records, and the first record
        /// whose text starts with date_create decides the result. If its last date equals
        /// date_last, it becomes date_now and the method returns true; if it differs, the method
        /// returns false without saving. With no matching record a new one is added. For example,
        /// record "C;L" and a file carrying L gives "C;T", while a file carrying an older date
        /// fails.
        /// </summary>
        private bool checkCopyOfKey(string date_create, string date_last, string date_now)
        {
            string send_last = "";
            bool exist=false;
            if (Properties.Settings.Default.usedSWkey == null)
                Properties.Settings.Default.usedSWkey = new System.Collections.Specialized.StringCollection();
            //find History record from Settings
            for (int i=0;i< Properties.Settings.Default.usedSWkey.Count; i++)
            {
                if (Properties.Settings.Default.usedSWkey[i].StartsWith(date_create))
                {//find create date from preload file
                    send_last = Properties.Settings.Default.usedSWkey[i].Split(';')[1];
                    if (send_last.Equals(date_last))
                    {//check last send date
                        string[] save = Properties.Settings.Default.usedSWkey[i].Split(';');
                        // Storing today's date here matches the last-use date loadSWkey then
                        // writes into the file.
                        Properties.Settings.Default.usedSWkey[i] = save[0] + ";" + date_now;//ovveride last send date
                        exist = true;
                        break;
                    }
                    else
                    {//last send key is old preload file from.... last used file should be load (from load file send date in last use not this date)
                        // Returns before Save, so a refused key leaves the history unchanged.
                        return false;
                    }
                }
            }
            if (exist == false)
            {//Preload file never used, create new record in Settings
                // A creation timestamp seen for the first time is accepted, whatever last-use date
                // the file carries.
                Properties.Settings.Default.usedSWkey.Add( date_create+ ";" + date_now);
            }
            Properties.Settings.Default.Save();
            return true;
        }
        /// <summary>
        /// Empties the usage history, so afterwards the next load of any key file is treated as its
        /// first use.
        /// </summary>
        private void deleteSWKeyHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.usedSWkey.Clear();
            Properties.Settings.Default.Save();
            ShowErrorDialog(labels[0], labels[2], 3);
        }
        private void sWKeyActiveToolStripMenuItem_Click(object sender, EventArgs e)
        {//Reconnect device to reset SW key to valid DB (if user disable SWkey)
            if (SWkeyActive)
            {
                // With no key active, the else branch runs loadSWkey on the file name still held
                // by the load dialog.
                nacti_HW_klic(true);
            }
            else
            {
                loadSWkey();
            }
        }
        /// <summary>
        /// Closes all child windows and tabs, then creates one window per database: a Form_graf for
        /// names starting with "a", otherwise a Form_Table. Each window is bound to DBs[i], hosted
        /// in panel_Container and shown, then sized to 400x500 and cascaded. In tab mode it is also
        /// wrapped in a tab page. activeWindow is not reset here, so the cascade continues from its
        /// current value.
        /// </summary>
        private void openAll()
        {
            for (int i = 0; i < databases.Length; i++)
            {
                if (Form_table[i] != null) Form_Close(Form_table[i]);
            }
            foreach (TabPage tabpage in tabControl_Containter.TabPages)
            {
                TabControl_RemoveTabPage(tabControl_Containter,tabpage);
            }
            for (int i = 0; i < databases.Length; i++)
            {
                if (databases_[i].StartsWith("a"))
                {
                    Form_table[i] = new Form_graf()
                    { TopLevel = false, TopMost = true };
                }
                else
                {
                    Form_table[i] = new Form_Table()
                    { TopLevel = false, TopMost = true };
                }
                Form_table[i].Text = databases[i];
                Form_table[i].Name = databases_[i];
                if (Form_table[i].Name.StartsWith("a"))
                {
                    ((Form_graf)Form_table[i]).database = databases_[i];
                    ((Form_graf)Form_table[i]).DB = DBs[i];
                }
                else
                {
                    ((Form_Table)Form_table[i]).database = databases_[i];
                    ((Form_Table)Form_table[i]).DB = DBs[i];
                    // SWkeyValues lines have the form "name;letters", so part 1 holds the letters
                    // for the table's rows.
                    if (SWkeyValues[i] != null) ((Form_Table)Form_table[i]).SWkeyData = SWkeyValues[i].Split(';')[1];
                }



                // Windows are hosted as non-top-level forms inside panel_Container, which is why
                // TopLevel is false above.
                Panel_AddForm(panel_Container, Form_table[i]);

                Form_Show(Form_table[i]);
                SetCommands(databases_[i], i);
                ToolStripMenuItem_Image(menuStrip2, viewToolStripMenuItem, i, Properties.Resources.OK);
                Form_table[i].FormClosing += new FormClosingEventHandler(Form_table_Closing);
                Form_table[i].FormClosed += new FormClosedEventHandler(Form_table_Closed);
                activeWindow++;
                // Offline with data already loaded, the parameter values are shown straight away.
                if (com_protocol == COM_PROT_OFFLINE && loadData != null) DisplayParams(DBs[i], i);

                Form_SetSize(Form_table[i], new Size(400, 500));

                // The offset grows with activeWindow; for example, if activeWindow goes from 0 to
                // 1 the window lands at 60,60, and the next one at 90,90.
                Form_SetLocation(Form_table[i], new Point(30 * (activeWindow + 1), 30 * (activeWindow + 1)));

                TabControl_sendToBack(tabControl_Containter);
                Form_bringToFront(Form_table[i]);

                // In tab mode the window becomes borderless and fills a tab page named after it,
                // so SaveWindowSettings records it with border "1".
                if (Properties.Settings.Default.TabControlEN == true)
                {
                    TabPage tabpage = new TabPage(Form_table[i].Name);
                    Form_BorderStyle(Form_table[i], FormBorderStyle.None);
                    Form_Dock(Form_table[i], System.Windows.Forms.DockStyle.Fill);
                    tabpage.Name = Form_table[i].Name;
                    tabpage.Text = Form_table[i].Text;
                    tabpage.BackColor = Color.Transparent;
                    TabControl_AddTabPage(tabControl_Containter, tabpage);
                    TabPage_AddControl(tabpage, Form_table[i]);
                }

            }
        }
        /// <summary>
        /// openAll runs on a new thread and reaches controls through helper methods such as
        /// Panel_AddForm and Form_Show.
        /// </summary>
        private void openAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Thread t = new Thread(new ThreadStart(openAll));
            t.Start();
        }
        //Switch ON, OFF tabControl in panel
        private void tabControlEN()
        {
            // Flips TabControlEN. Turning it on moves each open bordered window into a new tab
            // page as a borderless, filling window and moves borderless windows to 0,0. It also
            // highlights the tab shortcut and clears the vertical, horizontal and cascade flags.
            // Turning it off clears those flags too and calls set_view.
            if (Properties.Settings.Default.TabControlEN == false)
            {

                Properties.Settings.Default.TabControlEN = true;
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null)
                    {
                        if (Form_table[i].FormBorderStyle != FormBorderStyle.None)
                        {
                            TabPage tabpage = new TabPage(Form_table[i].Name);
                            Form_table[i].FormBorderStyle = FormBorderStyle.None;
                            Form_table[i].Dock = System.Windows.Forms.DockStyle.Fill;
                            tabpage.Name = Form_table[i].Name;
                            tabpage.Text = Form_table[i].Text;
                            tabpage.BackColor = Color.Transparent;
                            tabpage.Controls.Add(Form_table[i]);
                            // A window with empty Text still becomes borderless and docked, but
                            // its tab page is not added.
                            if (tabpage.Text != "") tabControl_Containter.TabPages.Add(tabpage);
                        }
                        if (Form_table[i].FormBorderStyle == FormBorderStyle.None)
                        {
                            Form_table[i].Location = new Point(0, 0);
                        }
                    }
                }
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.GradientActiveCaption;
                VerticalEN = false;
                HorizontalEN = false;
                CascadeEN = false;
            }
            else
            {
                Properties.Settings.Default.TabControlEN = false;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.Control;
                VerticalEN = false;
                HorizontalEN = false;
                CascadeEN = false;
                // Windows stay borderless and docked at this point; set_view is the only step
                // after the flag reset.
                set_view();
            }
        }
        /// <summary>
        /// SaveSettingsEN is held false only while tabControlEN runs, the same as in the shortcut
        /// handler below.
        /// </summary>
        private void tabControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveSettingsEN = false;
            tabControlEN();
            SaveSettingsEN = true;
        }
        private void toolStripMenuItem_shortcut_tabControl_Click(object sender, EventArgs e)
        {
            SaveSettingsEN = false;
            tabControlEN();
            SaveSettingsEN = true;
        }
        private void clearViewMemoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // This clears the collection in memory only; it persists once
                // Settings.Default.Save is called, for example by SaveWindowSettings.
                if (Properties.Settings.Default.Windows != null) Properties.Settings.Default.Windows.Clear();
            }
            catch { }
        }        
        //---------Terminal----------
        private void enableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Terminal mode and measureTime share textBox_receiveTime, so each turns the other
            // off. Turning the terminal on also turns terminal saving on, and turning it off
            // disables both.
            if (terminalEN)
            {
                terminalEN = false;
                textBox_receiveTime.Visible = false;
                textBox_receiveTime.Clear();
                enableToolStripMenuItem.Image = null;

                saveDataToolStripMenuItem.Image = null;                
                terminal_saveEN = false;
            }
            else
            {
                measureTime = false;
                textBox_receiveTime.Clear();
                measureTimeToolStripMenuItem.Image = null;

                terminalEN = true;
                textBox_receiveTime.Visible = true;
                enableToolStripMenuItem.Image = Properties.Resources.OK;
                saveDataToolStripMenuItem.Image = Properties.Resources.OK;
                terminal_saveEN = true;
            }
        }
        /// <summary>
        /// Toggles terminal saving on its own, without changing terminal mode.
        /// </summary>
        private void saveDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (terminal_saveEN)
            {
                saveDataToolStripMenuItem.Image = null;
                terminal_saveEN = false;
            }
            else
            {
                saveDataToolStripMenuItem.Image = Properties.Resources.OK;
                terminal_saveEN = true;
            }
        }
        
        /// <summary>
        /// Enables or disables the Bluetooth shortcut in menuStrip1.
        /// </summary>
        public void BT_icon_EN(bool state)
        {
            ToolStripMenuItem_Enabled(menuStrip1, ToolStripMenuItem_Shortcut_Bluetooth, state);
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            textBox_receiveTime.Clear();
        }

        /// <summary>
        /// Does nothing while databases is null; otherwise it closes every open window.
        /// </summary>
        public void disconnectDB()
        {
            if (databases != null)
            {
                for (int i = 0; i < databases.Length; i++)
                {
                    if (Form_table[i] != null) Form_Close(Form_table[i]);
                }
                // Writes still queued are dropped so nothing is sent after disconnecting.
                writeDataFIFO.Clear();
            }
        }

        /// <summary>
        /// In state 0, after a Yes, an online connection queues a mode frame, while offline shows
        /// labels[16]; the button is hidden in both cases. In state 1 a Yes calls CloseParam, and
        /// nacti_HW_klic(true) runs whether or not the user answered Yes.
        /// </summary>
        private void button_mode_Click(object sender, EventArgs e)
        {

            switch (button_state)
            {
                case 0:
                    DialogResult dialog = MessageBox.Show(this,labels[42],labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialog == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (com_protocol != COM_PROT_OFFLINE)
                        {
                            // Frame layout: ESC bytes, two command characters, the rest's length
                            // as four hex digits, the rest, then Write_CS over everything before
                            // it. For example, "ABCD" gives ESC+"AB0002CD" and then the checksum.
                            string m1 = setMode_write.Substring(0, 2);
                            string m2 = setMode_write.Substring(2, 2);
                            string param = "";
                            string message = Encoding.ASCII.GetString(ESC) + m1;
                            string message2 = m2 + param;
                            int lenMessage = message2.Length;//without cmd byte;
                            message = message + lenMessage.ToString("X4");
                            message = message + message2;
                            message = message + Write_CS(message);
                            writeDataFIFO.Add(message);
                            writeDataReq = true;
                            Button_Visible(button_mode, false);
                        }
                        else
                        {
                            ShowErrorDialog(labels[4], labels[16], 0);
                            Button_Visible(button_mode, false);
                        }
                    }                    
                    break;
                case 1:
                    DialogResult dialog2 = MessageBox.Show(this, labels[41], labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialog2 == System.Windows.Forms.DialogResult.Yes)
                    {
                        CloseParam();
                    }
                    // This call runs after either answer to the question above.
                    nacti_HW_klic(true);
                    break;
            }
        }
        /// <summary>
        /// Closes all windows and resets connection state: loadData, connected, both version
        /// labels, the write queue, CUnumber and the view menu. It also disables the save key, set
        /// key and upload items and hides the mode button.
        /// </summary>
        private void CloseParam()
        {            
            for (int i = 0; i < databases.Length; i++)
            {
                if (Form_table[i] != null) Form_Close(Form_table[i]);
            }
                        
            loadData = null;
            connected = false;
            ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDeviceVersion, "");
            ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, "");
            writeDataFIFO.Clear();            
            // loadSWkey compares a key's CU number with CUnumber, so every key is refused until
            // CUnumber is set again.
            CUnumber = "";
            ToolStripMenuItem_Clear(menuStrip2, viewToolStripMenuItem);

            ToolStripMenuItem_Enabled(menuStrip2, saveSWKeyToolStripMenuItem, false);
            ToolStripMenuItem_Enabled(menuStrip2, setSWKeyToolStripMenuItem, false);
            ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, false);

            Button_Visible(button_mode, false);
        }

        /// <summary>
        /// The menu image is the only record of the state; timeoutMessagesCount switches between 0
        /// and 10 with it.
        /// </summary>
        private void repeatMessagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (repeatMessagesToolStripMenuItem.Image != null)
            {
                repeatMessagesToolStripMenuItem.Image = null;
                timeoutMessagesCount = 0;
            }
            else
            {
                repeatMessagesToolStripMenuItem.Image = Properties.Resources.OK;
                timeoutMessagesCount = 10;
            }
        }
    }
}
