/*
 * Part of the main window that opens and closes child windows for the listed databases and drives
 * the periodic exchange of packets with the connected device. A menu click creates a table window
 * (Form_Table) or a graph window (Form_graf), docked in a tab or floating, and SetCommands adds
 * one CMD per readable row to the shared cmd list; closing the window saves its state and removes
 * those commands again. SendData_Tick is a state machine over com_status that builds at most one
 * packet per tick, only while dataReceived is set, and writes it over serial or Bluetooth.
 * TimerTimeout_Tick sets dataReceived on a missed answer, counts misses and eventually drops the
 * link, which leads SendData_Tick to call OnDisconnect. The arrays databases, databases_, DBs,
 * Form_table, SWkeyValues and paramsChanged_global all share one index per database.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace FenviRa
{   
    public partial class Main : Form
    {
        /// <summary>
        /// Toggles the window of the clicked database: if one is open it is closed, with its tab
        /// removed when docked, otherwise a new window is built, filled, hosted and shown. The
        /// entry is found by comparing the menu item's text with databases[i].
        /// </summary>
        private void MenuItemClickHandler(object sender, EventArgs e)
        {
            // While a link is still being set up (status offline but a serial or Bluetooth
            // protocol active), clicks do nothing.
            if (com_status != (int)STAV_KOM.STAV_OFFLINE || com_protocol == COM_PROT_OFFLINE) // pokud en komunikace s budic, tak jen otevri
            {
                ToolStripMenuItem itm = (ToolStripMenuItem)sender;
                // The check icon is set on both open and close; on close, Form_table_Closed clears
                // it again once the window is gone.
                itm.Image = FenviRa.Properties.Resources.OK;
                for (int i = 0; i < databases.Length; i++)
                {
                    if (databases[i].Equals(itm.ToString()))
                    {                        
                        if (Form_table[i] != null)
                        {
                            if (Form_table[i].FormBorderStyle == FormBorderStyle.None)
                            {
                                for (int a = 0; a < tabControl_Containter.TabPages.Count; a++)
                                {
                                    if (tabControl_Containter.TabPages[a].Name.Equals(itm.Name))
                                        tabControl_Containter.TabPages.Remove(tabControl_Containter.TabPages[a]);
                                }
                            }
                            // Close raises the FormClosing and FormClosed handlers attached when
                            // the window was created, which store the row settings and free the
                            // Form_table slot; return stops the scan at the first match.
                            Form_table[i].Close();
                            return;
                        }
                        else // otevrit nove okno
                        {
                            // Drops any leftover tab with the same name so the new window does not
                            // end up with a duplicate tab.
                            foreach (TabPage item in tabControl_Containter.TabPages)
                            {
                                if (item.Name == databases_[i])
                                {
                                    tabControl_Containter.TabPages.Remove(item);
                                }
                            }
                            // A name starting with "a" selects a graph window; the same prefix
                            // test is used in Form_table_Closing, SendData_Tick and OnDisconnect
                            // to decide which type to cast to.
                            if (databases_[i].StartsWith("a"))
                            { // vytvoreni noveho okna s grafem
                                // TopLevel must be false for a Form to be added to another
                                // control's Controls collection, as done with panel_Container and
                                // the tab page below.
                                Form_table[i] = new Form_graf
                                {
                                    TopLevel = false,
                                    TopMost = true
                                };
                            }
                            else
                            { // vytvoreni noveho okna s tabulkou
                                Form_table[i] = new Form_Table {
                                    TopLevel = false,
                                    TopMost  = true
                                };
                            }                            
                            // Text is what Form_table_Closed matches against the menu texts to
                            // clear the icon; Name is the key for tab pages, for the source of
                            // each CMD and for finding the Form_table slot.
                            Form_table[i].Text = databases[i]; // Nazev databaze
                            Form_table[i].Name = databases_[i]; 
                            if (!Form_table[i].Name.StartsWith("a"))
                            { // pokud neni grafem
                                ((Form_Table)Form_table[i]).database = databases_[i];
                                ((Form_Table)Form_table[i]).DB = DBs[i];
                                // SWkeyValues[i] has the form "name;letters" as built in
                                // Form_table_Closing, so element 1 is the letter string, e.g.
                                // "p1;VEN" gives "VEN".
                                if(SWkeyValues[i] != null)
                                    ((Form_Table)Form_table[i]).SWkeyData = SWkeyValues[i].Split(';')[1];
                                // The per-row T/F change flags are handed back only while no link
                                // is active.
                                if(paramsChanged_global[i] != null && com_protocol==COM_PROT_OFFLINE)
                                    ((Form_Table)Form_table[i]).paramsChanged_s = paramsChanged_global[i];
                            }
                            else
                            {
                                ((Form_graf)Form_table[i]).database = databases_[i];
                                ((Form_graf)Form_table[i]).DB = DBs[i];
                            }
                            // The window is added to the panel first; if a tab is used, adding it
                            // to the tab page's controls later moves it there.
                            panel_Container.Controls.Add(Form_table[i]);
                            // Registers the row commands under databases_[i]; Form_table_Closed
                            // removes exactly the entries with this source.
                            SetCommands(databases_[i], i);
                            Form_table[i].FormClosing += new FormClosingEventHandler(Form_table_Closing);
                            Form_table[i].FormClosed += new FormClosedEventHandler(Form_table_Closed);
                            // activeWindow counts open windows; Form_table_Closed decrements it
                            // and the floating layout uses it for the cascade offset.
                            activeWindow++;
                            // The TabControlEN setting decides between a borderless window filling
                            // a tab page and a floating 400x500 window.
                            if (FenviRa.Properties.Settings.Default.TabControlEN)
                            {
                                TabPage tabNew = new TabPage(Form_table[i].Name);
                                Form_table[i].FormBorderStyle = FormBorderStyle.None;
                                Form_table[i].Dock             = DockStyle.Fill;
                                tabNew.Name = Form_table[i].Name;
                                tabNew.Text = Form_table[i].Text;
                                tabNew.BackColor = Color.Transparent;
                                tabNew.Controls.Add(Form_table[i]);
                                // Only a page with a non-empty title is added to the tab control.
                                if(tabNew.Text!="")
                                    tabControl_Containter.TabPages.Add(tabNew);
                                tabControl_Containter.SelectedTab = tabNew;
                            }
                            else
                            {
                                Form_table[i].Size      = new Size(400, 500);
                                // Floating windows cascade: each new one is offset by 30 times
                                // (activeWindow + 1) pixels on both axes.
                                Form_table[i].Location = new Point(30 * (activeWindow+1), 30 * (activeWindow + 1));
                                // The tab control is sent behind so the floating window, brought
                                // to front next, is not hidden by it.
                                tabControl_Containter.SendToBack();
                                Form_table[i].BringToFront();
                            }                                                                                    
                            Form_table[i].Show();                            
                            // With no link but loaded data, the table is filled from DBs[i] right
                            // away.
                            if (com_protocol == COM_PROT_OFFLINE && loadData != null)
                                DisplayParams(DBs[i], i);
                            SaveWindowSettings();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cleans up after a child window has closed: clears the menu icon, removes the window's
        /// commands and Form_table slot, decrements activeWindow and resets the command cycle
        /// counters.
        /// </summary>
        private void Form_table_Closed(object sender, EventArgs e) // kliknuto na [x]
        {
            Form form = (Form)sender;
            for(int i = 0; i < viewToolStripMenuItem.DropDownItems.Count; i++)
            {
                if(form.Text.Equals(viewToolStripMenuItem.DropDownItems[i].Text))
                    viewToolStripMenuItem.DropDownItems[i].Image = null;
            }
            // Walking backwards keeps the indices of entries still to be checked valid while
            // entries are removed.
            for (int i = cmd.Count - 1; i >= 0; i--) // projit command list a odstranit prikazy z uzavřeného okna
            {
                if (cmd[i].source.Equals(form.Name))
                    cmd.Remove(cmd[i]);
            }
            for(int i = 0; i < Form_table.Length; i++)
            {
                if(Form_table[i] != null && form.Name.Equals(Form_table[i].Name))
                    Form_table[i] = null;
            }
            activeWindow--;
            // lastOne and lastZero index into cmd in MakeAllCMD; after the list has shrunk they
            // could point past its end, so the round-robin restarts at 0.
            CMDcounter = 0;
            CMDcounter_lastValue = 0;
            lastOne = 0;
            lastZero = 0;
            // Layout is saved here only while a link is active.
            if (com_protocol != COM_PROT_OFFLINE)
                SaveWindowSettings();
        }
        /// <summary>
        /// Before a table window closes, captures its row state so a later reopen can restore it;
        /// graph windows are skipped. If setSWkeyEN is set, SWkeyValues[slot] becomes the database
        /// name, ';' and one letter per row with a combo cell, N, V or E for the invisible, visible
        /// and editable labels in the current language. Rows Visible, Editable, Invisible give e.g.
        /// "p1;VEN". Offline with loaded data, paramsChanged_global[slot] gets one T or F per row.
        /// </summary>
        private void Form_table_Closing(object sender, EventArgs e) // stisknuto na [x]
        {
            Form form = (Form)sender;
            if (!form.Name.StartsWith("a"))
            { // table forms
                ((Form_Table)form).update_gui_EN(false);
                if (setSWkeyEN) // pokud je povoleno nastaveni klice, tak uloz nastaveni prav
                {
                    string[] words = new string[3];
                    // The labels must match the combo box texts in the current UI language; for
                    // any other setting the three entries stay null, and none of the comparisons
                    // below can match them.
                    switch (FenviRa.Properties.Settings.Default.Language)
                    {
                        case "EN":
                            words = "Invisible;Visible;Editable".Split(';');
                            break;
                        case "CZ":
                            words = "Neviditelné;Viditelné;Editovatelné".Split(';');
                            break;
                        case "DE":
                            // This list is separated by commas instead of semicolons, giving the
                            // same three entries.
                            words = "Unsichtbar,Sichtbar,Bearbeitbar".Split(',');
                            break;
                        case "PL":
                            words = "Niewidoczne;Widoczne;Edytowalne".Split(';');
                            break;
                        case "RJ":
                            words = "Невидимый;Видимый;Редактируемый".Split(';');
                            break;
                    }
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null && form.Name.Equals(Form_table[i].Name))
                        {
                            SWkeyValues[i] = databases_[i];
                            SWkeyValues[i] += ";";
                            // Rows whose combo cell is null add no letter, so the letter string
                            // can be shorter than the row count.
                            for (int j = 0; j < ((Form_Table)Form_table[i]).dataGridView1.Rows.Count; j++)
                            {
                                if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[j] != null)
                                {
                                    if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[j].Value.Equals(words[0]))
                                        SWkeyValues[i] += "N";
                                    if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[j].Value.Equals(words[1]))
                                        SWkeyValues[i] += "V";
                                    if (((Form_Table)Form_table[i]).ComboBoxCell_SWkey[j].Value.Equals(words[2]))
                                        SWkeyValues[i] += "E";
                                }
                            }
                        }
                    }
                }
                if (com_protocol == COM_PROT_OFFLINE && loadData != null)
                {                    
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null && form.Name.Equals(Form_table[i].Name))
                        {
                            // Rebuilt from empty on every close, so position j of the string
                            // matches row j.
                            paramsChanged_global[i] = "";
                            for (int j = 0; j < ((Form_Table)Form_table[i]).dataGridView1.Rows.Count; j++)
                            {
                                if (((Form_Table)Form_table[i]).paramsChanged[j])
                                {
                                    paramsChanged_global[i] += "T";
                                }                                
                                else
                                {
                                    paramsChanged_global[i] += "F";
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one CMD per row of DBs[index] that has a read command in column 3, taking write
        /// command, mask, offset, read frequency and the read and write timeouts from columns 5, 7,
        /// 13, 2, 4 and 6. Each entry is tagged with the window name as source and its row index.
        /// </summary>
        private void SetCommands(string database, int index)
        {
            string[] mrText  = GetDataTableColumn(index, 3);
            string[] mwText  = GetDataTableColumn(index, 5);
            string[] maskTxt = GetDataTableColumn(index, 7);
            string[] offsetTxt = GetDataTableColumn(index, 13);
            string[] freqTxt = GetDataTableColumn(index, 2);
            string[] timeoutTxt = GetDataTableColumn(index, 4);
            int [] readTimeout = new int [timeoutTxt.Length];
            // Only rows with a read command, the ones given a CMD below, need timeouts that parse
            // as integers. An empty cell there throws.
            for (int j = 0; j < timeoutTxt.Length ;j++)
            {
                // Only rows with a read command, the ones given a CMD below, need timeouts that
                // parse as integers; an empty cell there throws.
                if (!mrText[j].Equals("")) readTimeout[j] = int.Parse(timeoutTxt[j]);
            }
            // timeoutTxt is reused for the write timeout column; the guard still tests the read
            // command, so only rows that get a CMD are parsed.
            timeoutTxt = GetDataTableColumn(index, 6);
            int[] writeTimeout = new int[timeoutTxt.Length];
            for (int j = 0; j < timeoutTxt.Length; j++)
            {
                // Same rule as above: a read row with an empty or non-numeric write timeout
                // throws.
                if (!mrText[j].Equals("")) writeTimeout[j] = int.Parse(timeoutTxt[j]);
            }
            for (int i = 0; i < mrText.Length; i++)
            {
                if (!mrText[i].Equals(""))
                    cmd.Add(new CMD
                    {
                        readCMD = mrText[i],
                        writeCMD = mwText[i],
                        source = database,
                        mask = maskTxt[i],
                        row = i,
                        offset = offsetTxt[i],
                        ReadFrequency = freqTxt[i][4],
                        TimeoutRead = readTimeout[i],
                        TimeoutWrite = writeTimeout[i],
                    });
            }
        }
        /// <summary>
        /// Returns the given column of DBs[index] as strings in row order; DBNull turns into an
        /// empty string, which is why callers test for "".
        /// </summary>
        private string[] GetDataTableColumn(int index, int column)
        {
            return DBs[index].Rows.Cast<DataRow>().Select(row => row[column].ToString()).ToArray();
        }
        /// <summary>
        /// When SaveSettingsEN is set, saves the window layout and clears the highlight of the four
        /// arrangement shortcuts and the vertical, cascade and horizontal flags, so afterwards no
        /// arrangement is marked active.
        /// </summary>
        public void Form_Table_Moved()
        {
            if (SaveSettingsEN)
            {
                SaveWindowSettings();
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = SystemColors.Control;
                VerticalEN = CascadeEN = HorizontalEN = false;
            }
        }
        /// <summary>
        /// Read frame: ESC, the first two characters of the SID, length "0002" for the two SID
        /// characters that follow, those characters, then the checksum text. For "61FF" this gives
        /// ESC + "61" + "0002" + "FF" + CS.
        /// </summary>
        private string createReadCMD(string input, string CS)
        {
            return Encoding.ASCII.GetString(ESC) + input.Substring(0, 2) + "0002" + input.Substring(2, 2) + CS;
        }
        /// <summary>
        /// Write frame: like the read frame, but the length counts the two SID characters plus the
        /// data, in four hex digits. createWriteCMD("6061", "FF", cs) gives ESC + "60" + "0004" +
        /// "61" + "FF" + cs.
        /// </summary>
        private string createWriteCMD(string input, string data, string CS)
        {
            return Encoding.ASCII.GetString(ESC) + input.Substring(0, 2) + (data.Length + 2).ToString("X4") + input.Substring(2, 2) + data + CS;
        }
        /// <summary>
        /// Adds up the ASCII bytes of the whole text in a byte, which wraps past 255, and returns
        /// it as two hex digits; "AB" is 0x41 + 0x42 = 0x83, giving "83". Callers build the frame
        /// once with an empty checksum, pass it here, then build it again with the result appended.
        /// </summary>
        private string Write_CS(string input) // spocitej checksum
        {
            byte CS = 0x00;
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(input);
            for (int i = 0; i < bytes.Length; i++)
            {
                CS += bytes[i];
            }
            return CS.ToString("X2");
        }
        /// <summary>
        /// Builds one multi-read packet from cmd: first up to 10 entries whose ReadFrequency is
        /// '1', then entries with '0' until 15 are packed, recording each chosen cmd index in
        /// receivedIndex_collection in packet order. lastOne and lastZero persist between calls, so
        /// each packet continues the round-robin where the previous one stopped. The timeout
        /// interval becomes the largest TimeoutRead of the chosen entries.
        /// </summary>
        private string MakeAllCMD() // struktura: 0x1b + 0x60 + delka(2 byte) + data + CS
        {
            string message = Encoding.ASCII.GetString(ESC) + "60" ; // command
            string data = ""; // data          
            receivedIndex_collection = new System.Collections.ObjectModel.ObservableCollection<int>();
            bool check_one = false, check_zero = false;
            int TimeoutRead = 0;
            for (int i = 0; i < cmd.Count; i++)
            {
                // The flags keep the loops below from spinning forever when no entry has that
                // frequency.
                if (cmd[i].ReadFrequency.Equals('1')) check_one = true;
                if (cmd[i].ReadFrequency.Equals('0')) check_zero = true;
            }
            // The loop ends only when the count reaches 10, so with a single '1' entry that index
            // is added ten times as the cursor wraps around cmd.
            while (receivedIndex_collection.Count < 10 & check_one) // priorita pro cteni 1s, max pocet cmd najednou je 10
            {
                if (cmd[lastOne].ReadFrequency.Equals('1'))
                {
                    data += cmd[lastOne].readCMD;
                    receivedIndex_collection.Add(lastOne);
                    if (TimeoutRead < cmd[lastOne].TimeoutRead) TimeoutRead = cmd[lastOne].TimeoutRead;
                }
                if (lastOne < (cmd.Count - 1))
                    lastOne++;
                else
                    lastOne = 0;
            }
            // The count carries on from the first loop, so with '1' entries present only 5 '0'
            // entries are added; without any, all 15 come from the '0' entries.
            while (receivedIndex_collection.Count < 15 & check_zero) // do 10 zaznamu dopln data do 0s, max pocet cmd najednou je 15
            {
                if (cmd[lastZero].ReadFrequency.Equals('0'))
                {
                    data += cmd[lastZero].readCMD;
                    receivedIndex_collection.Add(lastZero);
                    if (TimeoutRead < cmd[lastZero].TimeoutRead) TimeoutRead = cmd[lastZero].TimeoutRead;
                }
                if (lastZero < (cmd.Count - 1))
                    lastZero++;
                else
                    lastZero = 0;                
            }
            // Here the length is just the data length, with no extra 2 as in createWriteCMD; two
            // 4-character commands give 8 characters and the field "0008".
            message += data.Length.ToString("X4"); // delka    
            message += data;
            message += Write_CS(message); // checksum   
            debug = message;
            // If every chosen entry had timeout 0, SERIAL_TIMEOUT is used instead, since the
            // interval must not be 0.
            if (TimeoutRead == 0) TimeoutRead = SERIAL_TIMEOUT;
            TimerTimeout.Interval = TimeoutRead; // prepise na delku podle nejdelsiho Timeoutu v paketu
            return message;
        }
        /// <summary>
        /// Packs up to 8 entries of saveCMD starting at saveCounter into one packet, storing their
        /// indices in receivedIndex and keeping in timeout_pom the largest timeout of those
        /// entries, never less than SERIAL_TIMEOUT. saveLastIndex ends up as the number of entries
        /// in this packet and endSave is set once the list is used up. With 10 entries and
        /// saveCounter 8: items 8 and 9 go in, saveLastIndex becomes 2, the next pass finds nothing
        /// and breaks with saveCounter at 11.
        /// </summary>
        private string MakeSaveCMD() // struktura: 0x1b + 0x60 + delka(2 byte) + data + CS
        {
            string message = Encoding.ASCII.GetString(ESC) + "60"; // command
            string data = ""; // data          
            timeout_pom = SERIAL_TIMEOUT;
            saveLastIndex = 0;
            for (int i = 0; i < 8; i++)
            {                
                try
                {
                    // Reading past the end of saveCMD throws and is caught, so that pass adds
                    // nothing and the else branch below ends the packet.
                    data += saveCMD[saveCounter];
                    if (timeout_pom < saveCMD_timeout_collection[saveCounter]) timeout_pom = saveCMD_timeout_collection[saveCounter];
                    receivedIndex[i] = saveCounter;                    
                }
                catch (Exception)
                {
                }
                // With exactly 8 entries left, the last pass makes saveCounter equal to the count,
                // so the loop runs out without reaching the else branch.
                if (saveCounter < saveCMD.Count)
                {
                    saveCounter++;
                    if (saveCounter == saveCMD.Count)
                    {
                        saveLastIndex = i + 1;
                        endSave = true;
                    }
                }
                else
                {                    
                    // An empty saveCMD ends here on the first pass, giving a packet with length
                    // "0000" and saveLastIndex 0.
                    saveLastIndex = i;
                    endSave = true;
                    saveCounter++;
                    break;
                }
            }
            message += data.Length.ToString("X4"); // delka    
            message += data;
            message += Write_CS(message); // checksum         
            return message;
        }
        /// <summary>
        /// Packs up to 8 entries of zalohaCMD starting at zalohaCounter, recording indices in
        /// receivedIndex, the largest timeout in timeout_pom and the entry count in
        /// zalohaLastIndex; endZaloha marks the end of the list.
        /// </summary>
        private string MakeZalohaCMD() // struktura: 0x1b + 0x60 + delka(2 byte) + data + CS
        {
            string message = Encoding.ASCII.GetString(ESC) + "60"; // command
            string data = ""; // data        
            timeout_pom = SERIAL_TIMEOUT;
            zalohaLastIndex = 0;
            for (int i = 0; i < 8; i++) // v ramci 1 zpravy od PC je moznost ulozit 8 prikazu
            {
                try
                {
                    data += zalohaCMD[zalohaCounter];
                    if (timeout_pom < zaloha_timeout_collection[zalohaCounter]) timeout_pom = zaloha_timeout_collection[zalohaCounter];
                    receivedIndex[i] = zalohaCounter;
                }
                catch
                {
                    
                }
                // Same packing as MakeSaveCMD.
                if (zalohaCounter < zalohaCMD.Count) // jeste neodeslano 
                {
                    zalohaCounter++;
                    if (zalohaCounter == zalohaCMD.Count)
                    {
                        zalohaLastIndex = i + 1;
                        endZaloha = true;
                    }
                }
                else // neni co posilat
                {
                    zalohaLastIndex = i;
                    endZaloha = true;
                    zalohaCounter++;
                    break;
                }
            }
            message += data.Length.ToString("X4"); // delka     
            message += data;
            message += Write_CS(message); // checksum         
            return message;
        }
        /// <summary>
        /// Runs when no answer arrived in time while a link is active. It logs a marker, sets
        /// dataReceived so SendData_Tick sends again, and restores CMDcounter to
        /// CMDcounter_lastValue. In the states listed below it counts misses in notResponseCounter
        /// and drops the link after enough of them; the write and backup states are not counted.
        /// </summary>
        private void TimerTimeout_Tick(object sender, EventArgs e) // pokud presahne cas odezvy - timeout
        {
            if (com_protocol != COM_PROT_OFFLINE)
            {
                TextBox_addText(textBox_receiveTime, "------------------------ >> TIMEOUT << ------------------------" + Environment.NewLine);
                dataReceived = true;
                s_pom = "";
                CMDcounter = CMDcounter_lastValue;
                // While status is still offline on a serial link, each timeout calls
                // ChangeBaudRate.
                if(com_status == (int)STAV_KOM.STAV_OFFLINE && com_protocol == COM_PROT_SERIAL) ChangeBaudRate();
                if (com_status == (int)STAV_KOM.STAV_OFFLINE || com_status == (int)STAV_KOM.STAV_INICIALIZACE ||
                    com_status == (int)STAV_KOM.STAV_CTENI_PRAV_DB || com_status == (int)STAV_KOM.STAV_ULOZENI_NA_DEVICE || com_status == (int)STAV_KOM.STAV_NAHRAVANI_PRAV_Z_DB)
                {
                    // After timeoutMessagesCount missed answers the link drops. SendData_Tick then
                    // sees COM_PROT_OFFLINE and runs OnDisconnect, which reads com_status to close a
                    // save's or upload's progress; SendData_Tick resets it once the version is cleared.
                    if (notResponseCounter >= timeoutMessagesCount)
                    {
                        // The counter is checked before it is incremented: with
                        // timeoutMessagesCount 3 the fourth counted timeout drops the link.
                        notResponseCounter = 0;
                        switch (com_protocol)
                        {
                            case COM_PROT_OFFLINE: break;
                            case COM_PROT_SERIAL:
                                // The protocol is switched first so the send loop stops using the
                                // port even if Close throws.
                                com_protocol = COM_PROT_OFFLINE;                                
                                try
                                {
                                    SerialConnection.serialPort1.Close();
                                }
                                catch
                                {
                                }
                                break;
                            case COM_PROT_BLUETOOTH:
                                com_protocol = COM_PROT_OFFLINE;
                                break;
                        }
                    }
                    // During a save the cursor goes back a whole block of 8, floored at 0, so the
                    // next MakeSaveCMD repacks those entries; after a full first packet, 8 becomes
                    // 0.
                    if (com_status == (int)STAV_KOM.STAV_ULOZENI_NA_DEVICE)
                    {                        
                        if ((saveCounter - 8) >= 0)
                            saveCounter -= 8;
                        else
                            saveCounter = 0;
                    }
                    notResponseCounter++;
                }
            }
        }
        /// <summary>
        /// Stops the response timeout so no timeout handling runs until Timeout_enabled is called.
        /// </summary>
        public void Timeout_disabled()
        {
            TimerTimeout.Stop();
        }
        /// <summary>
        /// Starts the response timeout again.
        /// </summary>
        public void Timeout_enabled()
        {
            TimerTimeout.Start();
        }
        /// <summary>
        /// Keeps the save entry in menuStrip2 and its shortcut in menuStrip1 enabled or disabled
        /// together.
        /// </summary>
        private void SaveDataEN(bool enabled)
        {
            ToolStripMenuItem_Enabled(menuStrip2, saveParametresToolStripMenuItem, enabled);
            ToolStripMenuItem_Enabled(menuStrip1, toolStripMenuItem_shortcut_saveParametres, enabled);
        }
        /// <summary>
        /// Periodic send loop. The first switch builds at most one packet for the current
        /// com_status, but only when dataReceived is set, and clears the flag so only one packet is
        /// waiting for an answer. The second switch sends it on the active protocol, or handles the
        /// drop to offline. An empty CMD means nothing is sent this tick.
        /// </summary>
        private void SendData_Tick(object sender, EventArgs e)
        {
            string CMD = ""; // send this                       
            // An empty device version label forces the offline state, so no read commands run and
            // the tables are left as they are.
            if (toolStripStatusLabelDeviceVersion.Text.Equals(""))
            {
                com_status = (int)STAV_KOM.STAV_OFFLINE; // pokud neni v pameti nicteno tak se nebude provadet readCMD, aby se nemazala DataGridView
            }
            switch (com_status)
            {
                case (int)STAV_KOM.STAV_OFFLINE: // OFFLINE                    
                    if (dataReceived)
                    {
                        // Leaving the key editing mode: the SW key menu entries are disabled,
                        // column 5 of every table window is hidden and setSWkeyEN is cleared.
                        if (saveSWKeyToolStripMenuItem.Enabled)
                        {
                            ToolStripMenuItem_Enabled(menuStrip2, saveSWKeyToolStripMenuItem, false);
                            ToolStripMenuItem_Enabled(menuStrip2, setSWKeyToolStripMenuItem, false);
                            for (int i = 0; i < Form_table.Length; i++)
                            {
                                if(Form_table[i] != null && !Form_table[i].Name.StartsWith("a")) ((Form_Table)Form_table[i]).dataGridView1.Columns[5].Visible = false; // skryti sloupce SWKEYW
                            }
                            setSWkeyEN = false;
                            setSWKeyToolStripMenuItem.Image = null;
                        }
                        // Fixed read frame in the createReadCMD layout, sent repeatedly while the
                        // device is still offline.
                        CMD = Encoding.ASCII.GetString(ESC) + "65000200A8"; // read prvniho parametru, filtrace nazvu FW, aby se neukazaval v popisku prvniho parametru
                        dataReceived = false;
                    }
                    break;
                case (int)STAV_KOM.STAV_INICIALIZACE: // INICIALIZACE                             
                    if (dataReceived)
                    {                        
                        Button_Visible(button_mode, false); // neznamy stav tak kozoušek poněkud skryt   
                        CUnumber = "";
                        dataReceived = false;
                        // A CU SID of "FFFF" skips the read: com_status moves to the next state
                        // value without a packet, and the restarted timer's tick later sets
                        // dataReceived again.
                        string CUread = GetCU_SID();
                        if (CUread.Equals("FFFF"))
                        { // neznamy parametr
                            com_status++; // neplatny ovladaci sid
                            ToolStripMenuItem_Enabled(menuStrip2, loadSWKeyToolStripMenuItem, false);
                            ToolStripMenuItem_Visible(menuStrip2, saveSWKeyToolStripMenuItem, false);
                            ToolStripMenuItem_Visible(menuStrip2, setSWKeyToolStripMenuItem, false);
                        }
                        else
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
                            try
                            {
                                string clearMessage = CUread;
                                // The checksum is taken over the frame built with an empty
                                // checksum, then the frame is built again with it appended.
                                CMD = createReadCMD(clearMessage, Write_CS(createReadCMD(clearMessage, string.Empty)));
                                // CUnumber_SID adds 128 to the first SID byte as hex and keeps the
                                // second byte: "1234" gives 0x12 + 128 = 0x92, so "9234". A short
                                // or non-hex CUread throws and is caught; anything assigned before
                                // the throw stays.
                                CUnumber_SID = ((Int32.Parse(clearMessage.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) + 128).ToString("X2")) + clearMessage.Substring(2, 2);
                            }
                            catch
                            {

                            }
                        }
                        // Stop then Start restarts the timeout countdown from zero for the packet
                        // just built.
                        TimerTimeout.Stop();
                        TimerTimeout.Start();
                    }
                    break;
                case (int)STAV_KOM.STAV_CTENI_PRAV_DB: // CTENI PRAV            
                    if (dataReceived)
                    {                        
                        dataReceived = false;                        
                        if (cmd.Count == 0) // connected, ale nejsou zvolene parametry k cteni
                        {
                            // With no rows chosen, a write of "FF" to "6061" is sent instead,
                            // giving ESC + "60" + "0004" + "61" + "FF" + CS, with a fixed 200 ms
                            // timeout.
                            CMD = createWriteCMD("6061", "FF", Write_CS(createWriteCMD("6061", "FF", string.Empty)));
                            TimerTimeout.Interval = 200;
                        }
                        else
                        {
                            // MakeAllCMD sets the timeout interval itself from the packed entries.
                            CMD = MakeAllCMD();                        
                        }
                        TimerTimeout.Stop();
                        TimerTimeout.Start();
                    }
                    break;
                case (int)STAV_KOM.STAV_ZAPIS_PRAV: // ZAPIS PRAV                                        
                    if (dataReceived)
                    {                        
                        dataReceived = false;
                        // write_counter steps through sending the head of writeDataFIFO, a short
                        // delay, writing the date, writing the key name and reading back; the
                        // default case ends the sequence.
                        switch (write_counter)
                        {
                            case 0: // 1 datagram
                                if (writeDataFIFO.Count > 0)
                                    CMD = writeDataFIFO[0];                                
                                // responseSID joins the two hex digits at position 1 minus 1 with
                                // the two characters at position 7: "61" at position 1 gives "60".
                                // It is then looked up among the read commands to find the write
                                // timeout.
                                responseSID = ((Int32.Parse(writeDataFIFO[0].Substring(1,2), System.Globalization.NumberStyles.HexNumber) - 1).ToString("X2")) + writeDataFIFO[0].Substring(7, 2);
                                writeDataMessageCounter = 0;
                                int writeTimeout = 500;
                                // With several matches the last one wins; with none the timeout
                                // stays at 500.
                                for (int i = 0; i < cmd.Count; i++)
                                {
                                    if (responseSID.Equals(cmd[i].readCMD))
                                        writeTimeout = cmd[i].TimeoutWrite;
                                }
                                TimerTimeout.Interval = writeTimeout;
                                // Integer division: with a send interval of 10 the delay is 2
                                // ticks, and any interval above 20 gives 0.
                                writeDelay_counter = 20 / Convert.ToInt32(SendData.Interval);
                                break;
                            case 1: // delay for budic switch
                                if (writeDelay_counter > 0)
                                {
                                    writeDelay_counter--;
                                }
                                else
                                {
                                    write_counter++;
                                }
                                // The delay steps answer themselves by setting dataReceived, so
                                // they advance on each tick without waiting for the device.
                                dataReceived = true;
                                break;
                            case 2: // datum instrukce
                                CMD = createWriteCMD(SID_datum, DateTime.Now.ToString("dd.MM.yyyy"), Write_CS(createWriteCMD(SID_datum, DateTime.Now.ToString("dd.MM.yyyy"), string.Empty)));                                
                                TimerTimeout.Interval = 200;
                                break;
                            case 3: //  jmeno klice            
                                string clearMessage = toolStripStatusLabelKeyNumber.Text;
                                // The key name is cut or padded with spaces to exactly 10
                                // characters; "AB" gets 8 spaces.
                                if(clearMessage.Length > 10)
                                {
                                    clearMessage = clearMessage.Substring(0, 10);
                                }
                                else
                                {
                                    while (clearMessage.Length < 10)
                                    {
                                        clearMessage += " ";
                                    }
                                }                                
                                CMD = createWriteCMD(SID_klic, clearMessage, Write_CS(createWriteCMD(SID_klic, clearMessage, string.Empty)));                                
                                TimerTimeout.Interval = 200;
                                break;
                            case 4: // cteni zpet, aby nedobehly "switch call timeout" neplatne kody SWKEYx, responseSID je posledni odeslany SID ve write instrukci                                
                                // Without a SID from step 0, "61FF" is read back.
                                if (responseSID == null) responseSID = "61FF";
                                CMD = createReadCMD(responseSID, Write_CS(createReadCMD(responseSID, string.Empty)));
                                int readTimeOut = 500;
                                for (int i = 0; i < cmd.Count; i++)
                                {
                                    if (responseSID.Equals(cmd[i].readCMD))
                                        readTimeOut = cmd[i].TimeoutRead;
                                }
                                TimerTimeout.Interval = readTimeOut;
                                break;
                            default: // finished            
                                write_counter = 0;
                                // The read state is resumed only once the FIFO is empty; otherwise
                                // the next tick starts step 0 again.
                                if (writeDataFIFO.Count == 0) com_status = (int)STAV_KOM.STAV_CTENI_PRAV_DB;
                                dataReceived = true;
                                break;
                        }
                        // Counts ticks of this write sequence; it starts at 1 after step 0 resets
                        // it.
                        writeDataMessageCounter++;                        
                        TimerTimeout.Stop();
                        TimerTimeout.Start();
                        // Past WRITE_MAX_MESSAGE_COUNT ticks the sequence is abandoned the same
                        // way as the default case.
                        if(writeDataMessageCounter > WRITE_MAX_MESSAGE_COUNT)
                        {                            
                            write_counter = 0;
                            if (writeDataFIFO.Count == 0) com_status = (int)STAV_KOM.STAV_CTENI_PRAV_DB;
                            dataReceived = true;
                        }
                    }
                    break;
                case (int)STAV_KOM.STAV_ULOZENI_NA_DEVICE: // save                    
                    if (dataReceived)
                    {                        
                        dataReceived = false;
                        CMD = MakeSaveCMD();
                        // timeout_pom was just set by MakeSaveCMD to the slowest entry of this
                        // packet.
                        TimerTimeout.Interval = timeout_pom;
                        TimerTimeout.Stop();                        
                        TimerTimeout.Start();
                    }
                    break;
                case (int)STAV_KOM.STAV_NAHRAVANI_PRAV_Z_DB: // upload
                    if (dataReceived)
                    {                        
                        dataReceived = false;
                        CMD = UploadParams[uploadParamsCounter];
                        // The interval is the entry's own timeout plus SERIAL_TIMEOUT;
                        // uploadParamsCounter is not advanced here.
                        TimerTimeout.Interval = UploadParams_timeout_collection[uploadParamsCounter] + SERIAL_TIMEOUT;
                        TimerTimeout.Stop();
                        TimerTimeout.Start();
                    }
                    break;
                case (int)STAV_KOM.STAV_CTENI_Z_DEVICE: // backup
                    if (dataReceived)
                    {                        
                        dataReceived = false;
                        CMD = MakeZalohaCMD();
                        TimerTimeout.Interval = timeout_pom;
                        TimerTimeout.Stop();
                        TimerTimeout.Start();
                    }
                    break;
                default: // default
                    break;
            }            
            switch (com_protocol) // COM_PROT
            {
                case COM_PROT_OFFLINE:
                    // connected makes OnDisconnect run only once per drop; it is set again only
                    // while sending on a link.
                    if (connected)
                    {                        
                        connected = false;
                        OnDisconnect(true);
                    }
                    if (!toolStripMenuItem_shortcut_saveParametres.Enabled) SaveDataEN(true);
                    // Pending writes are dropped and the miss and error counters reset, so a new
                    // connection starts clean.
                    writeDataFIFO.Clear();
                    notResponseCounter = 0;
                    BT_errorCounter = 0;
                    break;
                case COM_PROT_SERIAL:
                    // While LoadParamReq is set, a send does not mark the link as connected.
                    if (!LoadParamReq) connected = true;
                    if (SerialConnection.serialPort1.IsOpen)
                    {
                        try
                        {
                            if (!CMD.Equals(""))
                            {
                                if (terminalEN && terminal_saveEN) TextBox_addText(textBox_receiveTime, "[TX] " + DateTime.Now.ToString("HH:mm:ss:fff") + ": " + CMD + Environment.NewLine);
                                if (measureTime) StartTime = DateTime.Now;
                                SerialConnection.serialPort1.Write(CMD);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // A closed port is reopened unless keyPressed is set, in which case the
                        // link goes offline.
                        if (!keyPressed)
                        {
                            SerialConnection.serialPort1.Open();
                        }
                        else
                        {
                            com_protocol = COM_PROT_OFFLINE;
                        }
                    }
                    break;
                case COM_PROT_BLUETOOTH:
                    if (!LoadParamReq) connected = true;
                    try
                    {
                        if (!CMD.Equals(""))
                        {
                            if (terminalEN && terminal_saveEN) TextBox_addText(textBox_receiveTime, "[TX] " + DateTime.Now.ToString("HH:mm:ss:fff") + ": " + CMD + Environment.NewLine);
                            if (measureTime) StartTime = DateTime.Now;
                            // Only a successful write clears BT_errorCounter, so failures count in
                            // a row.
                            BluetoothConnection.WriteCharacteristic(CMD);
                            BT_errorCounter = 0;
                        }
                    }
                    catch
                    {
                        // Checked before incrementing: the seventh failure in a row sees 6 > 5 and
                        // drops the link.
                        if (BT_errorCounter > 5)
                        {
                            com_protocol = COM_PROT_OFFLINE;
                        }
                        BT_errorCounter++;
                    }
                    break;
                default: 
                    break;
            }
        }
        /// <summary>
        /// Posts a yes/no question to the UI thread and, on yes, reconnects with the last protocol:
        /// serial on the saved COM port, or Bluetooth auto-connect if that connection object
        /// exists. BeginInvoke returns at once, so the caller goes on before the answer.
        /// </summary>
        public void QconnectLast()
        {
            this.BeginInvoke(new MethodInvoker(() =>
            {
                DialogResult dialogResult = MessageBox.Show(this, labels[61], labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dialogResult == DialogResult.Yes)
                {
                    switch (FenviRa.Properties.Settings.Default.last_protocol)
                    {
                        case (int)COM.PROT_SERIAL:
                            SerialConnection.connect(FenviRa.Properties.Settings.Default.COM_port, true);
                            break;
                        case (int)COM.PROT_BLUETOOTH:
                            if (BluetoothConnection != null)
                                BluetoothConnection.autoConnect(true);
                            break;
                    }
                }
            }));
        }
        /// <summary>
        /// Resets everything tied to the device after a drop: saves the layout, clears flags,
        /// identity strings and status labels, and disconnects Bluetooth. With showDialog it ends
        /// an upload or save in progress with an error dialog, or else offers to reconnect unless
        /// keyPressed is set. Then it either clears the view menu when no data is loaded, or closes
        /// all windows and reloads the stored database for offline viewing.
        /// </summary>
        private void OnDisconnect(bool showDialog)
        {            
            SaveWindowSettings();
            connected = false;
            baudRateOK = false;
            if (BluetoothConnection != null)
                BluetoothConnection.disconnect();
            CUnumber = ""; // vymaz CUnumber, aby při připojení nového zařízení nenastal problém při čtení SWKeyB
            param_crc_sid = ""; 
            stavovaZprava_read = ""; 
            stavovaZprava_texty = "";
            showWarningLabel(false, "");
            showErrorLabel(false, "");
            ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelConnection, "Offline");
            ToolStripStatusLabel_Imaage(statusStrip1, toolStripStatusLabelConnection, Properties.Resources.cross);
            ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDeviceVersion, "");
            if (showDialog)
            {
                // The request flags also cover an upload or save that was asked for but had not
                // yet moved com_status into its state.
                if(com_status == (int)STAV_KOM.STAV_NAHRAVANI_PRAV_Z_DB || uploadParamsReq)
                {                
                    uploadParamsReq = false;
                    if (ProgressBarDialog.IsOpen) Form_Close(ProgressBarDialog);
                    ShowErrorDialog(labels[4], labels[50], 0);
                    ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, true);
                    // The database version label is put back to the value from before the upload.
                    ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, upload_data_DB);
                }
                else if (com_status == (int)STAV_KOM.STAV_ULOZENI_NA_DEVICE || saveParamsReq)
                {
                    saveParamsReq = false;
                    if (ProgressBarDialog.IsOpen) Form_Close(ProgressBarDialog);
                    if (loadData != null)
                        ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, DB_upload_memory);
                    ShowErrorDialog(labels[4], labels[51], 0);                
                }
                else if (!keyPressed)
                {
                    QconnectLast();
                }
                if (SWkeyActive)
                {
                    nacti_HW_klic(true);
                }
            }
            if (loadData == null) // po odpojeni neni nacteny
            { // defaultni nastaveni
                ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, "");
                ToolStripMenuItem_Clear(menuStrip2, viewToolStripMenuItem);
                // Saved change flags belong to the loaded data, so they are replaced with empty
                // slots.
                paramsChanged_global = new string[20];
            }
            else
            {
                // v offline stavu nesmi byt zobrazeny OK a chyby                
                Button_Visible(button_mode, false);
                showParam();
                // nastav offline stav
                ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, true);                
                // zavri vsechna otevrena okna
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null) Form_Close(Form_table[i]);
                }
                ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, lastDatabase);
                // Reloads the stored database so the windows show stored values instead of the
                // last values read from the device.
                LoadDB_z_databaze();
                for (int i = 0; i < Form_table.Length; i++)
                {
                    if (Form_table[i] != null)
                        DisplayParams(DBs[i], i);
                }
            }
            keyPressed = false;
            // Emptied with the connection; SetCommands fills it again as windows are opened.
            cmd.Clear();
            if (!stavovaZprava_texty.Equals("")) showErrorLabel(false, stavovaZprava_texty.Split(';')[1]); // zobraz chybu a nahrad pravy z uloženého stavu            
            // Splitting an empty string gives one empty element, so index 0 is always valid here,
            // unlike index 1 in the line above.
            showWarningLabel(false, stavovaZprava_texty.Split(';')[0]); // zobraz varovani a nahrad pravy z uloženého stavu
            // If the backup view was on, it is turned off on the UI thread: columns 6 and 7 are
            // hidden in every table window, updates are disabled and the flag and icon are
            // cleared.
            if (zobrazitToolStripMenuItem.Image != null)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if(Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                        {
                            ((Form_Table)Form_table[i]).dataGridView1.Columns[6].Visible = false;
                            ((Form_Table)Form_table[i]).dataGridView1.Columns[7].Visible = false;
                            ((Form_Table)Form_table[i]).update_gui_EN(false);
                        }
                    }
                    ZobrazitZalohu = false;
                    zobrazitToolStripMenuItem.Image = null;
                }));
            }
            // Reading the backup is not possible without a device, so the menu entry is disabled.
            ToolStripMenuItem_Enabled(menuStrip2, cteniZalohyToolStripMenuItem, false);
        }
    }
}
