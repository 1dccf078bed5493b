/*
 * Loads a saved parameter text file while offline, matches it to an .mdb database in the Databases
 * folder, parses its sections into loadData, checks a 16-bit sum over one section and fills the
 * open table forms. The two upload handlers then turn loadData into a queue of write commands in
 * UploadParams. UploadParams_timeout_collection is a parallel list that holds one timeout per
 * command. Before the modal progress dialog opens, each queue is checked for required exchange
 * addresses. A file must be loaded first, because the uploads read loadData and load_DB_version.
 * ShowErrorDialog posts its message boxes to the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


using System.Windows;
using MessageBox = System.Windows.Forms.MessageBox;


namespace FenviRa
{
    public partial class Main : Form
    {
        /// <summary>
        /// Handles the file chosen in the load dialog. It drops any live connection, closes the old
        /// tables, reads the header and the section lines, and loads the first database whose name
        /// matches the file. It then sets menu states from the header and checksum results and
        /// shows the values. LoadParamReq stays true while this runs and is set back to false on
        /// each exit path shown: success, no database found, or any exception.
        /// </summary>
        private void openFileDialog_loadPar_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                LoadParamReq = true;
                loadData = null;

                bool modelFail = false;
                bool crcInFile = false;
                int loadedParams_crc = 0;
                ushort crc = 0;

                // A live link is dropped before switching to offline. The serial port is closed on
                // a separate thread, so this handler does not wait for the close to finish.
                if (com_protocol != COM_PROT_OFFLINE)
                {
                    OnDisconnect(false);
                    switch (com_protocol)
                    { 
                        case COM_PROT_SERIAL: Thread Thread_CloseSerial = new Thread(CloseSerial);
                            Thread_CloseSerial.Start();
                            break;
                        case COM_PROT_BLUETOOTH: BluetoothConnection.disconnect();
                            break;
                        case COM_PROT_OFFLINE:
                            break;
                    }
                }
                com_protocol = COM_PROT_OFFLINE;
                // Open table forms are closed and all tabs removed, so the tabs of the newly
                // matched database start from an empty container.
                if (databases != null)
                {
                    for (int i = 0; i < databases.Length; i++)
                    {
                        if (Form_table[i] != null) Form_Close(Form_table[i]);
                    }
                    tabControl_Containter.TabPages.Clear();
                }
                paramsChanged_global = new string[20];
                // The whole file is read into memory. Index 0 is not used below, indexes 1–4 are
                // fixed header lines, and parameter data starts at the first "[E" section tag.
                string[] loadData_raw = File.ReadLines(openFileDialog_loadPar.FileName).ToArray();

                // Trailing blank lines are trimmed so the last element holds content. If the file
                // is empty or has only blank lines, the index drops below zero and the outer catch
                // shows the load error.
                while (loadData_raw[loadData_raw.Length - 1].Equals(""))
                {
                    Array.Resize(ref loadData_raw, loadData_raw.Length - 1);
                }
                try
                {
                    load_DB_version = loadData_raw[1].Substring(4);
                    load_proc_ID = loadData_raw[2].Substring(11);
                    load_CU_number = loadData_raw[3].Substring(9);
                }
                catch
                {
                    load_DB_version = loadData_raw[1].Substring(4, 6);
                    modelFail = true;
                }
                // The crc line is optional. When present, exactly four hex digits after "crc=" are
                // parsed. Any other text there makes the parse throw.
                if (loadData_raw[4].StartsWith("crc="))
                {
                    loadedParams_crc = ushort.Parse(loadData_raw[4].Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
                    crcInFile = true;
                }

                // All .mdb names under Databases in the current directory are joined with ';' and
                // split again. If there are no files the string stays empty, so Substring(0, -1)
                // throws and the outer catch reports a load error.
                DirectoryInfo databaseDir = new DirectoryInfo(Directory.GetCurrentDirectory() + "\\Databases");
                FileInfo[] Files = databaseDir.GetFiles("*.mdb");
                string databaseList = "";
                bool MDB_file_found = false;
                foreach (FileInfo file in Files)
                { 
                    databaseList = databaseList + file.Name + ";";
                }
                string[] databaseArray = databaseList.Substring(0, databaseList.Length - 1).Split(';');

                for (int i = 0; i < databaseArray.Length; i++)
                {
                    if (databaseArray[i].Substring(0, 4).Equals(loadData_raw[1].Substring(4, 2) + loadData_raw[1].Substring(8, 2)))
                    {
                        MDB_Reader = new MDB_reader(Directory.GetCurrentDirectory() + "\\Databases\\" + databaseArray[i]);
                        // When CheckDBName rejects the matching file, nothing is loaded. The flag
                        // records that a file was found but refused, which selects the labels[60]
                        // message instead of labels[8] below.
                        if (!CheckDBName(databaseArray[i]))
                        {
                            MDB_file_found = true;
                            break;
                        }                    
                        // These run only for the first matching file; the break stops the search
                        // there.
                        LoadDBs();
                        findStateCMD();
                        BuildMenuItems();                     
                        break;
                    }
                }

                // An empty DBs at this point means no database was loaded. The user gets an error,
                // and the method returns before loadData is filled.
                if (DBs.Count == 0)
                {
                    if (MDB_file_found)
                    {
                        ShowErrorDialog(labels[4], labels[60], 0);
                    } else
                    {
                        ShowErrorDialog(labels[4], labels[8], 0);
                    }
                    LoadParamReq = false;
                    return;                                      
                }

                // The array is sized as the file length minus the number of non-data lines, and 9,
                // 11 or 12 lines are subtracted. Slots that no data line fills stay null, and the
                // later readers skip nulls. If there are more data lines than slots, the index
                // goes out of range and the load fails in the outer catch.
                if (modelFail)
                {
                    loadData = new string[loadData_raw.Length - 9];
                }
                else
                {
                    // The file's own crc line is the twelfth header line.
                    if (crcInFile)
                    {
                        loadData = new string[loadData_raw.Length - 12];
                    }
                    else
                    {
                        loadData = new string[loadData_raw.Length - 11];
                    }
                }

                int loadIndex = 0;
                // This default prefix only applies to key=value lines that come after an
                // unrecognised "[E" tag and before any known one. After an unknown tag such as
                // "[E2]", the previous section prefix is kept.
                string section = "FFFFFFFFFFFFF";
                int line = 0;
                // Skips the header up to the first line containing "[E". If no such line exists,
                // the index runs past the end and the outer catch handles it.
                while (!loadData_raw[line].Contains("[E"))
                {
                    line++;
                }
                for (; line < loadData_raw.Length; line++)
                {
                    // Each section tag sets a two-character prefix that later chooses the value
                    // width and the checksum rule.
                    if (loadData_raw[line].Contains("[E1]")) section = "61";
                    if (loadData_raw[line].Contains("[E3]")) section = "63";
                    if (loadData_raw[line].Contains("[E5]")) section = "65";
                    if (loadData_raw[line].Contains("[E7]")) section = "67";
                    if (loadData_raw[line].Contains("[E8]")) section = "68";
                    if (loadData_raw[line].Contains("[E9]")) section = "69";
                    if (loadData_raw[line].Contains("[EB]")) section = "6B";
                    // Any line without '[' is taken as key=value and stored as prefix + key +
                    // value with the '=' removed. For example, in [E3] the line "10=1234ABCD"
                    // becomes "63101234ABCD". Its characters 0–3 ("6310") are the address matched
                    // against the database, and characters 8–11 ("ABCD") are added to crc. A line
                    // without '=' makes pair[1] throw.
                    if (!loadData_raw[line].Contains("["))
                    {
                        string[] pair = loadData_raw[line].Split('=');
                        loadData[loadIndex] = section + pair[0] + pair[1];
                        if (loadData[loadIndex].Substring(0, 2).Equals("63"))
                        {
                            // Only "63" entries count toward the checksum. The ushort sum wraps at
                            // 65536, as ushort arithmetic does in the default unchecked context.
                            crc += ushort.Parse(loadData[loadIndex].Substring(8, 4), System.Globalization.NumberStyles.HexNumber);
                        }
                        loadIndex++;
                    }
                }

                toolStripStatusLabelDatabaseVersion.Text = load_DB_version;

                loadData_deviceVersion = verzeZarizeniPar();

                nacti_HW_klic(true); //load SW Key

                lastDatabase = load_DB_version;             

                // A missing or mismatching checksum only produces a warning. Loading continues
                // either way, because ShowErrorDialog does not block.
                if (crcInFile)
                {
                    if (!(crc == loadedParams_crc))
                    {
                        ShowErrorDialog(labels[0], labels[56], 1); //CRC is wrong - only informative 
                    }
                } else
                {
                    ShowErrorDialog(labels[0], labels[55], 1); //no CRC in the file - only informative 
                }

                // A file with an incomplete header can be viewed, but uploading and the
                // software-key actions stay disabled.
                if (!modelFail)
                {
                    ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, true);
                    ToolStripMenuItem_Enabled(menuStrip2, saveSWKeyToolStripMenuItem, true);
                    ToolStripMenuItem_Enabled(menuStrip2, setSWKeyToolStripMenuItem, true);
                }
                else
                {
                    ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, false);
                    ToolStripMenuItem_Enabled(menuStrip2, saveSWKeyToolStripMenuItem, false);
                    ToolStripMenuItem_Enabled(menuStrip2, setSWKeyToolStripMenuItem, false);
                    ShowErrorDialog(labels[0], labels[35], 3);
                }


                // The expected version is read from column 5 of the first row of the last loaded
                // table. A mismatch disables the key items only; the upload item keeps the state
                // set just above.
                string databaseVersion = DBs[DBs.Count - 1].Rows[0][5].ToString();

                if (!databaseVersion.Equals(load_DB_version))
                {
                    ShowErrorDialog(labels[0], labels[31], 1); //different database version
                    ToolStripMenuItem_Enabled(menuStrip2, saveSWKeyToolStripMenuItem, false);
                    ToolStripMenuItem_Enabled(menuStrip2, setSWKeyToolStripMenuItem, false);
                }


                showWarningLabel(false, "");
                showErrorLabel(false, "");
                Button_Visible(button_mode, false);

                // The view and parameters are built before the values are copied into the forms
                // below.
                load_view();

                showParam();

                // Form i is filled from DBs[i], so both collections must keep the same order. Null
                // slots are forms that are not open.
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null) DisplayParams(DBs[i], i);                    
                }                
                ShowErrorDialog(labels[2], labels[49], 3); //file loaded
                LoadParamReq = false;
            }
            catch (Exception ex) {
                ShowErrorDialog(labels[4], labels[54], 0);
                LoadParamReq = false;
            }
        }

        /// <summary>
        /// Copies the loaded values into one table form. Each loadData entry is compared with every
        /// row whose column 3 address equals the entry's first four characters, and each match
        /// calls updateValues with row index k. Column 7 holds a bit mask. When it is empty, the
        /// whole value goes to the row; when it is set, single bits are sent.
        /// </summary>
        private void DisplayParams(DataTable inputDB, int formIndex)
        {
            string[] adress = inputDB.Rows.Cast<DataRow>().Select(row => row[3].ToString()).ToArray();
            string[] valueList = inputDB.Rows.Cast<DataRow>().Select(row => row[7].ToString()).ToArray();
            string[] interval = inputDB.Rows.Cast<DataRow>().Select(row => row[13].ToString()).ToArray();

            if (Form_table[formIndex].Name.StartsWith("a")) return; //do not display "All" tab

            for (int i = 0; i < loadData.Length; i++) //From text file
            {
                for (int k = 0; k < adress.Length; k++)
                {
                    if (loadData[i] != null && adress[k] == loadData[i].Substring(0, 4))
                    {
                        string data = loadData[i];

                        int byteCnt = 8;

                        // The section prefix sets how many trailing characters form the value. For
                        // example, a "65" entry gives its last 14 characters and a "6B" entry its
                        // last 4. Any other prefix, including the default, keeps 8. The "6C" case
                        // is never produced by the file parser.
                        switch (data.Substring(0, 2))
                        {
                            case "61":
                                byteCnt = 8;
                                break;
                            case "63":
                                byteCnt = 8;
                                break;
                            case "65":
                                byteCnt = 14;
                                break;
                            case "67":
                                byteCnt = 10;
                                break;
                            case "68":
                                byteCnt = 8;
                                break;
                            case "69":
                                byteCnt = 8;
                                break;
                            case "6B":
                                byteCnt = 4;
                                break;
                            case "6C":
                                byteCnt = 4;
                                break;
                        }

                        if (valueList[k] == "")
                        {
                            ((Form_Table)(Form_table[formIndex])).updateValues(data.Substring(data.Length - byteCnt, byteCnt), k);
                        }
                        else //JE TO BIT                                  
                        {
                            // For a masked row, the hex value and the decimal mask are both turned
                            // into binary strings. For each '1' in the mask, the value bit at the
                            // same string index is sent, after characters 4–7 of the entry.
                            string valueBits = GetBinaryString(int.Parse(data.Substring(data.Length - byteCnt, byteCnt), System.Globalization.NumberStyles.HexNumber));
                            string maskBits = GetBinaryString(int.Parse(valueList[k]));
                            for (int bit = 0; bit < maskBits.Length; bit++)
                            {
                                if (maskBits[bit].Equals('1'))
                                {
                                    ((Form_Table)(Form_table[formIndex])).updateValues(data.Substring(4, 4) + valueBits[bit], k);
                                }
                            }
                        }                        
                    }
                }
            }                    
        }

        /// <summary>
        /// Used before a control-unit exchange upload. From every table whose name starts with "x"
        /// it collects the designation (column 5) of each qualifying row, together with its label
        /// in the current language. Duplicate designations are kept once, and the label list stays
        /// index-aligned with them. For every designation that no queued command carries, the user
        /// is asked whether to go on. It returns false as soon as one answer is No, and true
        /// otherwise.
        /// </summary>
        private bool CheckLoadData_CUexchange(string[] data)
        {
            bool found = false;
            string[] adress;
            string[] valueList;
            string[] label_order;
            string[] user_enabled;
            int ley_order_index = 8;

            // The label column depends on the UI language. A language not listed keeps column 8,
            // the same as "CZ".
            switch (Properties.Settings.Default.Language) //Language adaptation - change the column with label displayed in the app
            {
                case "EN":
                    ley_order_index = 16;
                    break;
                case "CZ":
                    ley_order_index = 8;
                    break;
                case "DE":
                    ley_order_index = 22;
                    break;
                case "PL":
                    ley_order_index = 25;
                    break;
                case "RJ":
                    ley_order_index = 19;
                    break;
            }

            ObservableCollection<string> RestrictedLabelValues = new ObservableCollection<string>();
            ObservableCollection<string> RestrictedLables = new ObservableCollection<string>();
            for (int i = 0; i < databases_.Length; i++)
            {
                if (databases_[i].StartsWith("x"))
                {                  
                    adress = GetDataTableColumn(i, 5); //designation
                    valueList = GetDataTableColumn(i, 15);
                    label_order = GetDataTableColumn(i, ley_order_index);
                    user_enabled = GetDataTableColumn(i, 2);
                    for (int row = 0; row < adress.Length; row++) //For CU designation
                    {
                        if (!valueList[row].Equals("")) //Have unit
                        {
                            string maskBits = GetBinaryString(int.Parse(valueList[row]));
                            // Because && binds tighter than ||, a row qualifies in two cases: when
                            // the last or second-to-last mask character is '1' and the user's
                            // permission character is 'E', or when the mask text is "0" whatever
                            // the permission. Either way, a mask of "14" is always excluded.
                            if (((maskBits[maskBits.Length - 1].Equals('1') || maskBits[maskBits.Length - 2].Equals('1')) && user_enabled[row][user].Equals('E') || valueList[row].Equals("0"))
                                && !valueList[row].Equals("14"))
                            { // is common data change or step 1(DA change and STI change)
                                found = false;
                                for (int ii = 0; ii < RestrictedLabelValues.Count; ii++)
                                {
                                    if (RestrictedLabelValues[ii] == adress[row])
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    RestrictedLabelValues.Add(adress[row]);
                                    RestrictedLables.Add(label_order[row]);
                                }
                            }
                        }
                    }
                }
            }


            for (int i = 0; i < RestrictedLabelValues.Count; i++) //For restricted adress   
            {
                found = false;
                for (int cmdIndex = 0; cmdIndex < data.Length; cmdIndex++) //For CU designation
                {
                    // The command's address is taken from characters 1–2 and 7–8 of the queued
                    // command string. StartsWith is used for the comparison, so an empty
                    // designation always counts as present.
                    string commandAdress = data[cmdIndex].Substring(1, 2) + data[cmdIndex].Substring(7, 2);
                    if (commandAdress.StartsWith(RestrictedLabelValues[i]))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(this, labels[32] + Environment.NewLine + RestrictedLables[i], labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.No)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same check as CheckLoadData_CUexchange, used for the restricted upload. A row qualifies
        /// only when the last mask character is '1' and the user's permission character is 'E'.
        /// </summary>
        private bool CheckLoadData_restriction(string[] data)
        {
            bool found = false;
            string[] adress;
            string[] valueList;
            string[] label_order;
            string[] user_enabled;
            int ley_order_index = 8;

            switch (Properties.Settings.Default.Language) //Language adaptation - change the column with label displayed in the app
            {
                case "EN":
                    ley_order_index = 16;
                    break;
                case "CZ":
                    ley_order_index = 8;
                    break;
                case "DE":
                    ley_order_index = 22;
                    break;
                case "PL":
                    ley_order_index = 25;
                    break;
                case "RJ":
                    ley_order_index = 19;
                    break;
            }

            ObservableCollection<string> RestrictedLabelValues = new ObservableCollection<string>();
            ObservableCollection<string> RestrictedLables = new ObservableCollection<string>();

            for (int i = 0; i < databases_.Length; i++)
            {
                if (databases_[i].StartsWith("x"))
                {
                    adress = GetDataTableColumn(i, 5); //designation
                    valueList = GetDataTableColumn(i, 15);
                    label_order = GetDataTableColumn(i, ley_order_index);
                    user_enabled = GetDataTableColumn(i, 2);
                    for (int row = 0; row < adress.Length; row++) //For CU designation
                    {
                        if (!valueList[row].Equals("")) //Have unit
                        {
                            string maskBits = GetBinaryString(int.Parse(valueList[row]));
                            if (maskBits[maskBits.Length - 1].Equals('1') && user_enabled[row][user].Equals('E'))
                            { // is common data change
                                found = false;
                                for (int ii = 0; ii < RestrictedLabelValues.Count; ii++)
                                {
                                    if (RestrictedLabelValues[ii] == adress[row])
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    RestrictedLabelValues.Add(adress[row]);
                                    RestrictedLables.Add(label_order[row]);
                                }
                            }
                        }
                    }
                }
            }


            for (int i = 0; i < RestrictedLabelValues.Count; i++) //For restricted adress   
            {
                found = false;
                for (int cmdIndex = 0; cmdIndex < data.Length; cmdIndex++) //For CU designation
                {
                    string commandAdress = data[cmdIndex].Substring(1, 2) + data[cmdIndex].Substring(7, 2);
                    if (commandAdress.StartsWith(RestrictedLabelValues[i]))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(this, labels[32] + Environment.NewLine + RestrictedLables[i], labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.No)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the restricted upload queue from loadData and starts it. The frame is a "6C01"
        /// command, then the key text, then today's date, then one write for each qualifying
        /// exchange address, and last a "6C00" command. Each command is added together with its
        /// timeout, so both lists stay the same length.
        /// </summary>
        private void withRestrictionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DB_upload_memory = toolStripStatusLabelDatabaseVersion.Text;
            // When offline, the last connection is tried again first.
            if (com_protocol == COM_PROT_OFFLINE)
            {
                baudRateOK = false;
                connectLast();
                TimeoutReqStart(5000); // wait up to 5 seconds for successful connection. After that it quits regardless
            }

            UploadParams.Clear();
            UploadParams_timeout_collection.Clear();

            // Each command is built twice: once with an empty checksum to compute Write_CS over
            // it, and once more with that result.
            UploadParams.Add(createWriteCMD("6C01", "", Write_CS(createWriteCMD("6C01", "", string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            // The key text is padded with spaces or cut to exactly 10 characters. For example,
            // "12345" becomes "12345" followed by five spaces.
            string writeString = toolStripStatusLabelKeyNumber.Text;
            if (!(writeString.Length > 10))
            {
                while (writeString.Length < 10)
                {
                    writeString = writeString + " ";
                }
            }
            else
            {
                writeString = writeString.Substring(0, 10);
            }

            UploadParams.Add(createWriteCMD(SID_klic, writeString, Write_CS(createWriteCMD(SID_klic, writeString, string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            UploadParams.Add(createWriteCMD(SID_datum, DateTime.Now.ToString("dd.MM.yyyy"), Write_CS(createWriteCMD(SID_datum, DateTime.Now.ToString("dd.MM.yyyy"), string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            upload_data_DB = load_DB_version;
            for (int k = 0; k < databases_.Length; k++) //For CU databases     
            {
                if (databases_[k].StartsWith("x"))
                {
                    string[] exchange_adress = DBs[k].Rows.Cast<DataRow>().Select(row => row[5].ToString()).ToArray();
                    string[] parameter_adress = DBs[k].Rows.Cast<DataRow>().Select(row => row[3].ToString()).ToArray();
                    string[] valueList = DBs[k].Rows.Cast<DataRow>().Select(row => row[15].ToString()).ToArray(); //Common data exchange 1 =EE
                    string[] user_enabled = DBs[k].Rows.Cast<DataRow>().Select(row => row[2].ToString()).ToArray(); //Who can edit (E,S,m,H)
                    string[] upload_delay = DBs[k].Rows.Cast<DataRow>().Select(row => row[6].ToString()).ToArray();

                    for (int i = 0; i < exchange_adress.Length; i++) //For CU designation
                    {
                        if (!valueList[i].Equals("")) //Have unit
                        {
                            string maskBits = GetBinaryString(int.Parse(valueList[i]));
                            // The same qualifying rule as CheckLoadData_restriction decides which
                            // rows are sent. A row's delay in column 6 becomes that command's
                            // timeout and must parse as an int.
                            if (maskBits[maskBits.Length - 1].Equals('1') && user_enabled[i][user].Equals('E'))
                            { // is common data change
                                foreach (string item in loadData)
                                {
                                    if (item != null)
                                    {
                                        if (item.Substring(0, 4).Equals(parameter_adress[i]))
                                        {
                                            // The upload value is the last 4 characters of the
                                            // entry, or the last 10 for section "65". For example,
                                            // "63101234ABCD" sends "ABCD". Only the first loadData
                                            // entry with a matching address is used, because of
                                            // the break below.
                                            int cnt = 4;
                                            if (item.Substring(0, 2).Equals("65")) cnt = 10;
                                            string valueToUpload = item.Substring(item.Length - cnt, cnt);
                                            if (!exchange_adress[i].Equals("")) //if no data exchange adress is set, do not use it
                                            {
                                                bool alreadyQueued = false;
                                                // An exchange address already present in the queue
                                                // is not added again, so a later row that shares it
                                                // is skipped.
                                                for (int cmdIndex = 0; cmdIndex < UploadParams.Count; cmdIndex++)
                                                {
                                                    if (exchange_adress[i].Equals(UploadParams[cmdIndex].Substring(1, 2) + UploadParams[cmdIndex].Substring(7, 2)))
                                                    {
                                                        alreadyQueued = true;
                                                    }
                                                }

                                                if (!alreadyQueued)
                                                {
                                                    UploadParams.Add(createWriteCMD(exchange_adress[i], valueToUpload, Write_CS(createWriteCMD(exchange_adress[i], valueToUpload, string.Empty))));
                                                    UploadParams_timeout_collection.Add(int.Parse(upload_delay[i]));
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            UploadParams.Add(createWriteCMD("6C00", "", Write_CS(createWriteCMD("6C00", "", string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            // The version check runs only if the link is not offline at this point. On a mismatch
            // the upload item is re-enabled, and nothing is sent.
            if (com_protocol != COM_PROT_OFFLINE)
            {
                if (!upload_data_DB.Equals(toolStripStatusLabelDatabaseVersion.Text))
                {
                    ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, true);
                    ShowErrorDialog(labels[4], labels[57] + upload_data_DB, 0);  //Selected database is different from the database version in the device
                    return;
                }
            }
            // If the user confirms any missing addresses, the request flag is set, the counter
            // reset and the modal progress dialog opened. The dialog's maximum equals the number
            // of queued commands.
            if (CheckLoadData_restriction(UploadParams.ToArray())) {
                uploadParamsReq = true;
                uploadParamsCounter = 0;

                ProgressBarDialog.Text = labels[9];
                ProgressBarDialog.progressBar.Value = 0;
                ProgressBarDialog.progressBar.Maximum = UploadParams.Count;
                ProgressBarDialog.ShowDialog();
            } else
            {
                ShowErrorDialog(labels[0], labels[33], 3);
            }
        }

        /// <summary>
        /// Builds and starts the control-unit exchange upload. Its steps match the restricted
        /// upload, but it uses the wider row rule of CheckLoadData_CUexchange: the second-to-last
        /// mask bit also counts, mask "0" rows are always included and mask "14" rows never are.
        /// </summary>
        private void controlUnitExchangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DB_upload_memory = toolStripStatusLabelDatabaseVersion.Text;
            if (com_protocol == COM_PROT_OFFLINE)
            {
                baudRateOK = false;
                connectLast();
                TimeoutReqStart(5000); // wait up to 5 seconds for successful connection. After that it quits regardless
            }

            UploadParams.Clear();
            UploadParams_timeout_collection.Clear();

            UploadParams.Add(createWriteCMD("6C01", "", Write_CS(createWriteCMD("6C01", "", string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            string writeString = toolStripStatusLabelKeyNumber.Text;
            if (!(writeString.Length > 10))
            {
                while (writeString.Length < 10)
                {
                    writeString = writeString + " ";
                }
            }
            else
            {
                writeString = writeString.Substring(0, 10);
            }
            UploadParams.Add(createWriteCMD(SID_klic, writeString, Write_CS(createWriteCMD(SID_klic, writeString, string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            UploadParams.Add(createWriteCMD(SID_datum, DateTime.Now.ToString("dd.MM.yyyy"), Write_CS(createWriteCMD(SID_datum, DateTime.Now.ToString("dd.MM.yyyy"), string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            upload_data_DB = load_DB_version;

            for (int k = 0; k < databases_.Length; k++) //For CU databases     
            {
                if (databases_[k].StartsWith("x"))
                {
                    string[] exchange_adress = DBs[k].Rows.Cast<DataRow>().Select(row => row[5].ToString()).ToArray();
                    string[] parameter_adress = DBs[k].Rows.Cast<DataRow>().Select(row => row[3].ToString()).ToArray();
                    string[] valueList = DBs[k].Rows.Cast<DataRow>().Select(row => row[15].ToString()).ToArray(); //Common data exchange 1 =EE
                    string[] user_enabled = DBs[k].Rows.Cast<DataRow>().Select(row => row[2].ToString()).ToArray(); //Who can edit (E,S,m,H)
                    string[] upload_delay = DBs[k].Rows.Cast<DataRow>().Select(row => row[6].ToString()).ToArray();

                    for (int i = 0; i < exchange_adress.Length; i++) //For CU designation
                    {
                        if (!valueList[i].Equals("")) //Have unit
                        {
                            string maskBits = GetBinaryString(int.Parse(valueList[i]));
                            // This condition must stay identical to the one in
                            // CheckLoadData_CUexchange. Otherwise the check would ask for
                            // addresses this queue never sends, or skip ones it does.
                            if (((maskBits[maskBits.Length - 1].Equals('1') || maskBits[maskBits.Length - 2].Equals('1')) && user_enabled[i][user].Equals('E') || valueList[i].Equals("0"))
                                && !valueList[i].Equals("14"))
                            { // is common data change or step 1(DA change and STI change)
                                foreach (string item in loadData)
                                {
                                    if (item != null)
                                    {
                                        if (item.Substring(0, 4).Equals(parameter_adress[i]))
                                        {
                                            int cnt = 4;
                                            if (item.Substring(0, 2).Equals("65")) cnt = 10;
                                            string valueToUpload = item.Substring(item.Length - cnt, cnt);
                                            if (!exchange_adress[i].Equals("")) //if no data exchange adress is set, do not use it
                                            {
                                                bool alreadyQueued = false;
                                                for (int cmdIndex = 0; cmdIndex < UploadParams.Count; cmdIndex++)
                                                {
                                                    if (exchange_adress[i].Equals(UploadParams[cmdIndex].Substring(1, 2) + UploadParams[cmdIndex].Substring(7, 2)))
                                                    {
                                                        alreadyQueued = true;
                                                    }
                                                }
                                                if (!alreadyQueued)
                                                {
                                                    UploadParams.Add(createWriteCMD(exchange_adress[i], valueToUpload, Write_CS(createWriteCMD(exchange_adress[i], valueToUpload, string.Empty))));
                                                    UploadParams_timeout_collection.Add(int.Parse(upload_delay[i]));
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The closing command goes last, after all exchange writes.
            UploadParams.Add(createWriteCMD("6C00", "", Write_CS(createWriteCMD("6C00", "", string.Empty))));
            UploadParams_timeout_collection.Add(SERIAL_TIMEOUT);

            if (com_protocol != COM_PROT_OFFLINE)
            {
                if (!upload_data_DB.Equals(toolStripStatusLabelDatabaseVersion.Text))
                {
                    ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, true);
                    ShowErrorDialog(labels[4], labels[57] + upload_data_DB, 0);  //Selected database is different from the database version in the device
                    return;
                }
            }
            // The upload starts only if the queue passes the exchange check, or the user accepts
            // each missing address.
            if (CheckLoadData_CUexchange(UploadParams.ToArray()))
            {
                uploadParamsReq = true;
                uploadParamsCounter = 0;

                ProgressBarDialog.Text = labels[9];
                ProgressBarDialog.progressBar.Value = 0;
                ProgressBarDialog.progressBar.Maximum = UploadParams.Count;
                ProgressBarDialog.ShowDialog();
            } else
            {
                ShowErrorDialog(labels[0], labels[33], 3);
            }
        }

        /// <summary>
        /// Loading a key stays enabled in both branches. Only the visibility of save and set
        /// follows SWkey_EN.
        /// </summary>
        private void EnableSWkey()
        {
            if (SWkey_EN)
            {
                ToolStripMenuItem_Enabled(menuStrip2, loadSWKeyToolStripMenuItem, true);
                ToolStripMenuItem_Visible(menuStrip2, saveSWKeyToolStripMenuItem, true);
                ToolStripMenuItem_Visible(menuStrip2, setSWKeyToolStripMenuItem, true);
            }
            else
            {
                ToolStripMenuItem_Enabled(menuStrip2, loadSWKeyToolStripMenuItem, true);
                ToolStripMenuItem_Visible(menuStrip2, saveSWKeyToolStripMenuItem, false);
                ToolStripMenuItem_Visible(menuStrip2, setSWKeyToolStripMenuItem, false);
            }
        }        

        /// <summary>
        /// Queues a message box on the form's UI thread with BeginInvoke and returns at once.
        /// Callers from any thread can use it, and they continue without waiting for the user. The
        /// image code sets the icon: 0 error, 1 warning, 2 question, 3 information. Any other code
        /// shows nothing. Several calls appear in the order they were made.
        /// </summary>
        public void ShowErrorDialog(string head, string label, int image)
        {
            this.BeginInvoke(new MethodInvoker(() =>
            {
                switch (image)
                {
                    case 0:
                        System.Windows.Forms.MessageBox.Show(this, label, head, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case 1:
                        System.Windows.Forms.MessageBox.Show(this, label, head, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    case 2:
                        System.Windows.Forms.MessageBox.Show(this, label, head, MessageBoxButtons.OK, MessageBoxIcon.Question);
                        break;
                    case 3:
                        System.Windows.Forms.MessageBox.Show(this, label, head, MessageBoxButtons.OK, MessageBoxIcon.Information); 
                        break;
                }   
            }));
        }

        public void enable(bool state)
        {
            // Enables or disables the whole form through Form_Enabled.
            Form_Enabled(this, state);
        }

        /// <summary>
        /// Opens the file dialog for importing an .mdb database. A warning is shown only when the
        /// dialog returns None; OK or Cancel lead to no further action in this handler.
        /// </summary>
        private void importDatasemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog_importDatabase.Title = labels[11];
            openFileDialog_importDatabase.Filter = "Microsoft Database (*.mdb)|*.mdb|All files (*.*)|*.*";
            openFileDialog_importDatabase.FileName = "";

            if (openFileDialog_importDatabase.ShowDialog() == DialogResult.None)
            {
                ShowErrorDialog(labels[4], labels[7], 1);
            }
        }
    }
}
