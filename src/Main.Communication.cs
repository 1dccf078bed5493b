/*
 * Runs the main form's exchange with a device over serial or Bluetooth. SendData_write turns a
 * parameter change into a length-prefixed, checksummed frame starting with ESC and queues it in
 * writeDataFIFO; in offline mode it edits the loaded parameter lines instead. DataRX joins
 * received chunks in s_pom until checkCS finds a frame whose length field and checksum agree, then
 * acts on com_status: connecting, reading the control-unit number, polling parameters into the
 * open tables, confirming writes, uploading a parameter set, collecting a save to file, or reading
 * a backup. After each frame the request flags (saveParamsReq, writeDataReq, uploadParamsReq,
 * readZalohaReq) choose the next state, so com_status, the counters and the flags are state shared
 * across calls. The remaining methods handle device state bits, writing saved parameters as a
 * sectioned text file, connection shortcuts, owner-drawn closable tabs and the table font size.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using FenviRa.Properties;
using System.Reflection;
using System.Drawing;
using System.Globalization;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text;

namespace FenviRa
{
    public partial class Main
    {
        /// <summary>
        /// Queues a write frame when a connection protocol is active. It asks first when
        /// Settings.Default.ConfirmChange is set and confirmEN is true, and a No answer drops the
        /// change. Offline, nothing is sent: it needs button_mode shown and button_state nonzero,
        /// then patches matching lines in loadData and flags the table rows as changed. The offline
        /// path only finds something when SID + index equals some cmd entry's writeCMD.
        /// </summary>
        public void SendData_write(string SID, string index, string data, bool confirmEN = true)
        {
            if (com_protocol != COM_PROT_OFFLINE)
            {
                if (Settings.Default.ConfirmChange && confirmEN)
                {
                    DialogResult result = MessageBox.Show(this, labels[1], labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        // The frame is the ESC bytes as ASCII, the SID, the payload length as four
                        // hex digits, the payload (index then data) and Write_CS of everything
                        // before it. For index "01" and data "00FF" the payload is "0100FF", six
                        // chars, so the length field is "0006".
                        string frame = Encoding.ASCII.GetString(ESC) + SID;
                        string payload = index + data;
                        int length = payload.Length;
                        frame += length.ToString("X4");
                        frame += payload;
                        frame += Write_CS(frame);
                        // The frame only waits in writeDataFIFO. DataRX picks up writeDataReq
                        // after the next valid received frame and then switches com_status to the
                        // write state.
                        writeDataFIFO.Add(frame);
                        writeDataReq = true;
                    }
                }
                else
                {
                    // This builds the same frame as the confirmed branch, without asking.
                    string frame = Encoding.ASCII.GetString(ESC) + SID;
                    string payload = index + data;
                    int length = payload.Length;
                    frame += length.ToString("X4");
                    frame += payload;
                    frame += Write_CS(frame);
                    writeDataFIFO.Add(frame);
                    writeDataReq = true;
                }
            }
            else
            {
                // Offline edits are refused unless button_mode is visible and button_state is
                // nonzero; the error dialog shows and nothing changes.
                if (!button_mode.Visible || button_state == 0)
                {
                    ShowErrorDialog(labels[4], labels[48], 0);
                    return;
                }
                if (Settings.Default.ConfirmChange && confirmEN)
                {
                    DialogResult result = MessageBox.Show(this, labels[1], labels[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // As without the question, nothing changes when no parameter data is loaded.
                    if (result == DialogResult.Yes && loadData != null)
                    {
                        // Every cmd entry whose writeCMD equals SID + index is handled, so
                        // duplicate entries are each applied.
                        for (int j = 0; j < cmd.Count; j++)
                        {
                            if (cmd[j].writeCMD.Equals(SID + index))
                            {
                                for (int i = 0; i < loadData.Length; i++)
                                {
                                    if (loadData[i].StartsWith(cmd[j].readCMD))
                                    {
                                        // Replaces the value at the end of each loaded line that
                                        // starts with the entry's readCMD. getLen on the first two
                                        // chars of readCMD gives how many trailing chars to drop
                                        // before data is appended. For a readCMD starting "65",
                                        // ten chars are cut; for "6B" or an unlisted SID none are,
                                        // so data is just appended.
                                        loadData[i] = loadData[i].Substring(0, loadData[i].Length - getLen(cmd[j].readCMD.Substring(0, 2))) + data;
                                    }
                                }
                                for (int k = 0; k < Form_table.Length; k++)
                                {
                                    if (Form_table[k] != null)
                                    {
                                        if (Form_table[k].Name == cmd[j].source)
                                        {
                                            for (int m = 0; m < ((Form_Table)Form_table[k]).DB.Rows.Count; m++)
                                            {
                                                // Column 3 of the table's DB holds the read command.
                                                // DBs and Form_table share index k, and the whole
                                                // table is redrawn through DisplayParams once for
                                                // each matching row.
                                                if (((Form_Table)Form_table[k]).DB.Rows[m].ItemArray[3].Equals(cmd[j].readCMD))
                                                {
                                                    ((Form_Table)Form_table[k]).paramsChanged[m] = true;
                                                    DisplayParams(DBs[k], k);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without the question, the same patching runs when loadData is present.
                    if (loadData != null)
                    {
                        for (int j = 0; j < cmd.Count; j++)
                        {
                            if (cmd[j].writeCMD.Equals(SID + index))
                            {
                                for (int i = 0; i < loadData.Length; i++)
                                {
                                    if (loadData[i].StartsWith(cmd[j].readCMD))
                                    {
                                        loadData[i] = loadData[i].Substring(0, loadData[i].Length - getLen(cmd[j].readCMD.Substring(0, 2))) + data;
                                    }
                                }
                                for (int k = 0; k < Form_table.Length; k++)
                                {
                                    if (Form_table[k] != null)
                                    {
                                        if (Form_table[k].Name == cmd[j].source)
                                        {
                                            for (int m = 0; m < ((Form_Table)Form_table[k]).DB.Rows.Count; m++)
                                            {
                                                if (((Form_Table)Form_table[k]).DB.Rows[m].ItemArray[3].Equals(cmd[j].readCMD))
                                                {
                                                    ((Form_Table)Form_table[k]).paramsChanged[m] = true;
                                                    DisplayParams(DBs[k], k);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a read SID to the number of trailing value chars that SendData_write cuts from a
        /// loaded line. It returns 10 for "65", 8 for "67", 4 for "61", "63", "68", "69" and "6C",
        /// and 0 for "6B" or any other SID.
        /// </summary>
        private int getLen(string SID)
        {
            switch (SID)
            {
                case "61":
                    return 4;
                case "63":
                    return 4;
                case "65":
                    return 10;
                case "67":
                    return 8;
                case "68":
                    return 4;
                case "69":
                    return 4;
                case "6B":
                    return 0;
                case "6C":
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Accepts a buffer only when its last two chars equal Write_CS of the rest and its length
        /// matches the header. The header's four hex digits at chars 3 to 6, plus 9, must equal the
        /// length: one lead char, two SID chars, four length chars and two checksum chars. A
        /// 15-char frame with length field "0006" passes the length test. A non-hex length field
        /// makes int.Parse throw to the caller.
        /// </summary>
        private bool checkCS(string data)
        {
            // The two start values differ, so a buffer too short for the Substring calls fails the
            // checksum test.
            string receivedCS = "0";
            string computedCS = "1";
            try
            {
                receivedCS = data.Substring(data.Length - 2, 2);
                computedCS = Write_CS(data.Substring(0, data.Length - 2));
            }
            catch { }
            int expectedLength = 0;
            // A buffer of seven chars or fewer leaves expectedLength at 0, so it also fails the
            // length test.
            if (data.Length > 7)
                expectedLength = int.Parse(data.Substring(3, 4), NumberStyles.HexNumber) + 9;
            bool lengthOK = false;
            if (expectedLength == data.Length)
                lengthOK = true;
            // Both operands are plain bools, so the non-short-circuit & gives the same result as
            // &&.
            if (receivedCS.Equals(computedCS) & lengthOK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// While no valid frame has been seen (baudRateOK false), each call switches the serial
        /// port between 38400 and 115200; any other current rate goes to 38400. DataRX sets
        /// baudRateOK on the first frame that passes checkCS, which ends the switching. Exceptions
        /// from the port are ignored.
        /// </summary>
        private void ChangeBaudRate()
        {
            try
            {
                if (!baudRateOK)
                {
                    switch (SerialConnection.serialPort1.BaudRate)
                    {
                        case 38400:
                            SerialConnection.serialPort1.BaudRate = 115200;
                            break;
                        default:
                            SerialConnection.serialPort1.BaudRate = 38400;
                            break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles text chunks from the connection. A frame is handled, and s_pom cleared, only
        /// once the joined chunks pass checkCS. Handling depends on com_status, after which the
        /// request flags may switch the state. Every handled frame resets notResponseCounter and
        /// sets dataReceived.
        /// </summary>
        public void DataRX(string DataRX)
        {
            try
            {
                // A chunk may end mid-frame, so chunks are joined here until checkCS accepts the
                // whole buffer.
                s_pom += DataRX;
                if (checkCS(s_pom))
                {
                    baudRateOK = true;
                    if (terminalEN && terminal_saveEN)
                        TextBox_addText(textBox_receiveTime, "[RX] " + DateTime.Now.ToString("HH:mm:ss:fff") + ": " + s_pom + Environment.NewLine);
                    // With measureTime on, the milliseconds since StartTime are logged as a number
                    // followed by "; ".
                    if (measureTime)
                        TextBox_addText(textBox_receiveTime, ((int)(DateTime.Now - StartTime).TotalMilliseconds).ToString() + "; ");
                    // The completed buffer becomes frame and s_pom is emptied, so the next chunk
                    // starts a new frame.
                    DataRX = s_pom;
                    s_pom = "";
                    string frame = DataRX;
                    string record;
                    int index;
                    int lenght;
                    switch (com_status)
                    {
                        case (int)STAV_KOM.STAV_OFFLINE:
                            // A reply with SID "E5", length field "0010" and first payload chars
                            // "00" completes the connect handshake, and its chars 13 to 18 are
                            // shown as the device version. Any other frame only counts as a reply,
                            // and the state stays offline.
                            if (frame.Substring(1).StartsWith("E5001000"))
                            {
                                toolStripStatusLabelDeviceVersion.Text = frame.Substring(13, 6);
                            }
                            else
                            {
                                dataReceived = true;
                                notResponseCounter = 0;
                                break;
                            }
                            // Saving is disabled while the database is loaded and the state
                            // command is looked up, then enabled again.
                            SaveDataEN(false);
                            LoadDB();
                            findStateCMD();
                            Button_Visible(button_mode, false);
                            SaveDataEN(true);
                            if (uploadParamsReq)
                            {
                                // During an upload request, a database version label that differs
                                // from upload_data_DB ends the connection. The label is set to
                                // upload_data_DB, the error dialog names it, and the serial port
                                // or Bluetooth link is closed. The break leaves com_status
                                // unchanged.
                                if (!upload_data_DB.Equals(toolStripStatusLabelDatabaseVersion.Text))
                                {
                                    connected = false;
                                    uploadParamsReq = false;
                                    OnDisconnect(false);
                                    if (ProgressBarDialog.IsOpen)
                                        Form_Close(ProgressBarDialog);
                                    ToolStripMenuItem_Enabled(menuStrip2, uploadParametresIntoDeviceToolStripMenuItem, true);
                                    ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, upload_data_DB);
                                    ShowErrorDialog(labels[4], labels[57] + upload_data_DB, 0);
                                    switch (com_protocol)
                                    {
                                        case COM_PROT_SERIAL:
                                            CloseSerial();
                                            break;
                                        case COM_PROT_BLUETOOTH:
                                            BluetoothConnection.disconnect();
                                            break;
                                        case COM_PROT_OFFLINE: break;
                                    }
                                    break;
                                }
                            }
                            // Only a non-empty database version label moves on: nacti_HW_klic runs
                            // and com_status steps to the next enum value. Otherwise the state
                            // stays as it is.
                            if (!toolStripStatusLabelDatabaseVersion.Text.Equals(""))
                            {
                                nacti_HW_klic(true);


                                com_status++;
                                notResponseCounter = 0;
                            }
                            dataReceived = true;
                            break;
                        case (int)STAV_KOM.STAV_INICIALIZACE:
                            // Compares the reply SID (chars 1 and 2) joined with the first two
                            // payload chars (7 and 8) against CUnumber_SID. Other frames leave the
                            // state unchanged.
                            if ((frame.Substring(1, 2) + frame.Substring(7, 2)).Equals(CUnumber_SID))
                            {
                                // The control-unit number is the ten chars from 13; SaveParametres
                                // later writes it as numberCU.
                                CUnumber = frame.Substring(13, 10);

                                // The upload request is consumed here, so the next state is the
                                // upload instead of normal reading.
                                if (uploadParamsReq)
                                {
                                    uploadParamsReq = false;
                                    com_status = (int)STAV_KOM.STAV_NAHRAVANI_PRAV_Z_DB;
                                }
                                else
                                {
                                    com_status = (int)STAV_KOM.STAV_CTENI_PRAV_DB;
                                }
                            }
                            dataReceived = true;
                            notResponseCounter = 0;
                            break;
                        case (int)STAV_KOM.STAV_CTENI_PRAV_DB:
                            // Payload records start at char 7, after the lead char, SID and length
                            // field. Each pass reads one record and moves index by its size, so
                            // the records in the frame must line up with receivedIndex_collection.
                            index = 7;
                            record = string.Empty;
                            /* Here it has to be decided if this received message is periodical data or state command.
                             * If it is periodical data, then display it
                             * If it is state command, do something with it
                            */
                            for (int i = 0; i < receivedIndex_collection.Count; i++)
                            {
                                // lenght is the number of trailing value chars passed to the
                                // tables. For example, a "61" record is 12 chars: its first four
                                // are compared with readCMD and its last eight are the value.
                                lenght = 4;
                                switch (frame.Substring(index, 2))
                                {
                                    case "61":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        lenght = 8;
                                        break;
                                    case "63":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        lenght = 8;
                                        break;
                                    case "65":
                                        record = frame.Substring(index, 18);
                                        index += 18;
                                        lenght = 14;
                                        break;
                                    case "67":
                                        record = frame.Substring(index, 14);
                                        index += 14;
                                        lenght = 10;
                                        break;
                                    case "68":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        lenght = 8;
                                        break;
                                    case "69":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        lenght = 8;
                                        break;
                                    case "6B":
                                        record = frame.Substring(index, 8);
                                        index += 8;
                                        lenght = 4;
                                        break;
                                    case "6C":
                                        record = frame.Substring(index, 8);
                                        index += 8;
                                        lenght = 4;
                                        break;
                                    // "E0" and unlisted SIDs consume no chars, and record keeps
                                    // what it held.
                                    case "E0":
                                        break;
                                }
                                // record is empty only when no listed SID has been read yet in
                                // this frame.
                                if (!record.Equals(""))
                                {
                                    if (SetMode_EN && record.StartsWith(setMode_read))
                                        if (record.Substring(4, 4).Equals("FFFF"))
                                        {
                                            // This is reached when the set-mode record holds
                                            // "FFFF" in chars 4 to 7, and the view opens only on a
                                            // live connection. The else below pairs with the FFFF
                                            // test, so any other set-mode value hides button_mode.
                                            if (com_protocol != COM_PROT_OFFLINE)
                                                showSetMode(setMode_name);
                                        }
                                        else
                                        {
                                            Button_Visible(button_mode, false);
                                        }

                                    // The empty check is needed because StartsWith("") is true for
                                    // every record, which would send all records to
                                    // ProcessStateCMD. State-command records are not passed on to
                                    // the tables.
                                    if (record.StartsWith(stavovaZprava_read) && !stavovaZprava_read.Equals(""))
                                        ProcessStateCMD(record);

                                    else
                                        for (int j = 0; j < Form_table.Length; j++)
                                        {
                                            if (Form_table[j] != null)
                                            {
                                                // receivedIndex_collection[i] indexes cmd; when it
                                                // is past the end of cmd, the table loop stops for
                                                // this record.
                                                if (cmd.Count <= receivedIndex_collection[i])
                                                    break;
                                                // A record goes only to the open form whose Name
                                                // equals the command's source, and only when its
                                                // first four chars equal that command's readCMD.
                                                if ((cmd.Count > 0) && (Form_table[j].Name == cmd[receivedIndex_collection[i]].source))
                                                {
                                                    if (cmd[receivedIndex_collection[i]].mask == "")
                                                    {
                                                        if (record.Substring(0, 4).Equals(cmd[receivedIndex_collection[i]].readCMD))
                                                        {
                                                            // Forms whose Name starts with "a" are cast to
                                                            // Form_graf and get only the value. All other forms
                                                            // are cast to Form_Table and also show the raw
                                                            // record in cell 4 of the command's row.
                                                            if (Form_table[j].Name.StartsWith("a"))
                                                            {
                                                                if (Form_table[j] != null) ((Form_graf)Form_table[j]).updateValues(record.Substring(record.Length - lenght, lenght), cmd[receivedIndex_collection[i]].row);
                                                            }
                                                            else
                                                            {

                                                                if (Form_table[j] != null) ((Form_Table)Form_table[j]).updateValues(record.Substring(record.Length - lenght, lenght), cmd[receivedIndex_collection[i]].row);
                                                                if (Form_table[j] != null) ((Form_Table)Form_table[j]).dataGridView1.Rows[cmd[receivedIndex_collection[i]].row].Cells[4].Value = record;
                                                            }

                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (record.Substring(0, 4).Equals(cmd[receivedIndex_collection[i]].readCMD))
                                                        {
                                                            ((Form_Table)Form_table[j]).dataGridView1.Rows[cmd[receivedIndex_collection[i]].row].Cells[4].Value = record;

                                                            // Masked commands split the value into bits. bin
                                                            // holds the value as 32 binary digits, and the mask
                                                            // text is parsed as decimal, not hex. Each '1' in
                                                            // the mask sends the record's chars 4 to 7 plus the
                                                            // value's bit at that position, all to the same row.
                                                            // With mask "1" only position 31, the lowest bit, is
                                                            // sent; for value "000B" that bit is '1'.
                                                            string bin = GetBinaryString(int.Parse(record.Substring(record.Length - lenght, lenght), NumberStyles.HexNumber));
                                                            string mask = GetBinaryString(int.Parse(cmd[receivedIndex_collection[i]].mask));
                                                            for (int k = 0; k < mask.Length; k++)
                                                            {
                                                                if (mask[k].Equals('1'))
                                                                {
                                                                    ((Form_Table)Form_table[j]).updateValues(record.Substring(4, 4) + bin[k].ToString(), cmd[receivedIndex_collection[i]].row);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                }
                            }
                            break;
                        // write_counter steps through the replies to one write. Most replies
                        // advance it; steps 2 and 3 wait for an "E6" reply, and step 4 applies the
                        // device's answer to the tables.
                        case (int)STAV_KOM.STAV_ZAPIS_PRAV:
                            switch (write_counter)
                            {
                                case 0:
                                    // The first reply removes the head of writeDataFIFO, so frames
                                    // leave in the order SendData_write queued them.
                                    writeDataFIFO.RemoveAt(0);
                                    write_counter++;
                                    notResponseCounter = 0;
                                    dataReceived = true;
                                    break;
                                case 4:
                                    /*this part if for checking correct answer to write command*/
                                    int cmdIndex = 0;
                                    try
                                    {
                                        // value skips nine leading chars (lead char, SID, length
                                        // field and two payload chars) and the two checksum chars
                                        // at the end.
                                        string value = frame.Substring(9, frame.Length - 11);
                                        // cmdIndex ends at cmd.Count when no readCMD equals
                                        // responseSID.
                                        for (; cmdIndex < cmd.Count; cmdIndex++)
                                        {
                                            if (responseSID.Equals(cmd[cmdIndex].readCMD))
                                            {
                                                break;
                                            }
                                        }

                                        // Any exception in this try is swallowed, so the step
                                        // still advances below.
                                        for (int j = 0; j < Form_table.Length; j++)
                                        {
                                            if (Form_table[j] != null)
                                            {
                                                if (Form_table[j].Name == cmd[cmdIndex].source)
                                                {

                                                    if (cmd[cmdIndex].mask == "")
                                                    {
                                                        if (Form_table[j] != null) ((Form_Table)Form_table[j]).updateValues(value, cmd[cmdIndex].row);
                                                    }
                                                    else
                                                    {
                                                        // For masked commands, value chars 4 to 7 are read
                                                        // as hex and spread over every cmd entry with the
                                                        // same readCMD, each to its own row, using the same
                                                        // bit scheme as the read state.
                                                        string bin = GetBinaryString(int.Parse(value.Substring(4, 4), NumberStyles.HexNumber));

                                                        for (int i = 0; i < cmd.Count; i++)
                                                        {
                                                            if (responseSID.Equals(cmd[i].readCMD))
                                                            {
                                                                string mask = GetBinaryString(int.Parse(cmd[i].mask));
                                                                for (int k = 0; k < mask.Length; k++)
                                                                {
                                                                    if (mask[k].Equals('1'))
                                                                    {
                                                                        ((Form_Table)Form_table[j]).updateValues(value.Substring(0, 4) + bin[k].ToString(), cmd[i].row);
                                                                    }
                                                                }
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                    // Sends polling back to the first command of the written
                                    // command's table, through lastOne and lastZero.
                                    SetReadPointer(cmdIndex);

                                    write_counter++;
                                    notResponseCounter = 0;
                                    dataReceived = true;
                                    break;
                                // Steps 2 and 3 advance only on an "E6" reply SID; other replies
                                // keep the step but still count as a response.
                                case 3:
                                    if (frame.Substring(1, 2).Equals("E6"))
                                    {
                                        write_counter++;
                                    }
                                    notResponseCounter = 0;
                                    dataReceived = true;
                                    break;
                                case 2:
                                    if (frame.Substring(1, 2).Equals("E6"))
                                    {
                                        write_counter++;
                                    }
                                    notResponseCounter = 0;
                                    dataReceived = true;
                                    break;
                                // Step 1 and steps beyond 4 advance on any reply.
                                default:
                                    write_counter++;
                                    notResponseCounter = 0;
                                    dataReceived = true;
                                    break;
                            }
                            break;
                        // Each reply during an upload advances uploadParamsCounter and the
                        // progress bar; the reply content is not checked. With three entries in
                        // UploadParams the counter goes 0 to 1 to 2. The reply at 2 ends the
                        // upload, returns to reading and clears DB_upload_memory.
                        case (int)STAV_KOM.STAV_NAHRAVANI_PRAV_Z_DB:
                            if (uploadParamsCounter < UploadParams.Count() - 1)
                            {
                                uploadParamsCounter++;
                                ProgressBar_SetValue(ProgressBarDialog.progressBar, uploadParamsCounter);
                            }
                            else
                            {
                                com_status = (int)STAV_KOM.STAV_CTENI_PRAV_DB;
                                if (ProgressBarDialog.IsOpen)
                                    Form_Close(ProgressBarDialog);
                                ShowErrorDialog(labels[2], labels[53], 3);
                                DB_upload_memory = "";
                            }
                            break;
                        // Collects parameters for a save to file. Records of the listed SIDs are
                        // parsed from char 7 as in the read state, but stored by slot instead of
                        // shown.
                        case (int)STAV_KOM.STAV_ULOZENI_NA_DEVICE:
                            index = 7;
                            record = string.Empty;
                            // Eight records are read per frame unless saveLastIndex is nonzero, in
                            // which case that count is used.
                            if (saveLastIndex == 0)
                            {
                                lenght = 8;
                            }
                            else
                            {
                                lenght = saveLastIndex;
                            }
                            for (int i = 0; i < lenght; i++)
                            {

                                /*SID can be variable in the future, so it should be determined dynamically (get SID length) */
                                switch (frame.Substring(index, 2))
                                {
                                    case "61":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        break;
                                    case "63":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        break;
                                    case "65":
                                        record = frame.Substring(index, 18);
                                        index += 18;
                                        break;
                                    case "67":
                                        record = frame.Substring(index, 14);
                                        index += 14;
                                        break;
                                    case "68":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        break;
                                    case "69":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        break;
                                    case "6B":
                                        record = frame.Substring(index, 8);
                                        index += 8;
                                        break;
                                }
                                // The record with the CRC SID has a flag in chars 4 to 7 and, when
                                // the flag is not "0000", a hex CRC in chars 8 to 11 that
                                // SaveParametres writes as the crc line. If the first record has
                                // an unlisted SID, record is empty and Substring throws to the
                                // outer catch.
                                if (param_crc_sid.Equals(record.Substring(0, 4)))
                                {
                                    if (record.Substring(4, 4).Equals("0000"))
                                    {
                                        crc_found = false;
                                    }
                                    else
                                    {
                                        crc_found = true;
                                        param_crc_value = int.Parse(record.Substring(8, 4), NumberStyles.HexNumber);
                                    }
                                }
                                // receivedIndex maps the i-th record of this frame to its slot in
                                // saveDataReceived. An unlisted SID after the first record stores
                                // the previous record again.
                                saveDataReceived[receivedIndex[i]] = record;
                                ProgressBar_SetValue(ProgressBarDialog.progressBar, saveCounter);
                            }

                            // When endSave is set, updates on every Form_Table and the timeout are
                            // paused while the file is written. Both are then restored, the view
                            // is reloaded and polling resumes.
                            if (endSave)
                            {
                                if (ProgressBarDialog.IsOpen)
                                    Form_Close(ProgressBarDialog);
                                for (int j = 0; j < Form_table.Length; j++)
                                {
                                    if (Form_table[j] != null)
                                        if (!Form_table[j].Name.StartsWith("a"))
                                            ((Form_Table)Form_table[j]).update_EN(false);
                                }
                                Timeout_disabled();
                                SaveParametres();
                                for (int j = 0; j < Form_table.Length; j++)
                                {
                                    if (Form_table[j] != null)
                                        if (!Form_table[j].Name.StartsWith("a"))
                                            ((Form_Table)Form_table[j]).update_EN(true);
                                }
                                Timeout_enabled();
                                load_view();
                                com_status = (int)STAV_KOM.STAV_CTENI_PRAV_DB;
                            }
                            break;
                        case (int)STAV_KOM.STAV_CTENI_Z_DEVICE:
                            index = 7;
                            record = string.Empty;
                            // Uses the same batching as the save state: zalohaLastIndex gives the
                            // record count when nonzero, otherwise eight.
                            if (zalohaLastIndex == 0)
                            {
                                lenght = 8;
                            }
                            else
                            {
                                lenght = zalohaLastIndex;
                            }
                            for (int i = 0; i < lenght; i++)
                            {

                                // Only "72" and "73" records of 12 chars are read here. The slot
                                // is filled from record whatever the SID.
                                switch (frame.Substring(index, 2))
                                {
                                    case "72":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        break;
                                    case "73":
                                        record = frame.Substring(index, 12);
                                        index += 12;
                                        break;
                                }
                                zalohaReceived[receivedIndex[i]] = record;
                            }
                            // Once endZaloha is set, each Form_Table loads the collected backup
                            // and polling resumes.
                            if (endZaloha)
                            {
                                DisplayZaloha();
                                com_status = (int)STAV_KOM.STAV_CTENI_PRAV_DB;
                            }
                            break;
                    }

                    /*---------------------------END OF THE SWITCH(com_status)---------------------------*/

                    if (saveParamsReq)
                    {
                        // Requests are checked after every handled frame, and each later test can
                        // override an earlier state. A save request clears pending writes and
                        // writeDataFIFO, so no write follows it. A pending uploadParamsReq forces
                        // the initialisation state on every frame until it is consumed. A backup
                        // read wins over all of them.
                        saveParamsReq = false;
                        writeDataReq = false;
                        writeDataFIFO.Clear();
                        saveCounter = 0;
                        saveLastIndex = 0;
                        com_status = (int)STAV_KOM.STAV_ULOZENI_NA_DEVICE;
                    }
                    if (writeDataReq)
                    {
                        writeDataReq = false;
                        com_status = (int)STAV_KOM.STAV_ZAPIS_PRAV;
                    }
                    if (uploadParamsReq)
                    {
                        com_status = (int)STAV_KOM.STAV_INICIALIZACE;
                    }
                    if (readZalohaReq)
                    {
                        readZalohaReq = false;
                        writeDataReq = false;
                        writeDataFIFO.Clear();
                        zalohaCounter = 0;
                        zalohaLastIndex = 0;
                        com_status = (int)STAV_KOM.STAV_CTENI_Z_DEVICE;
                    }

                    notResponseCounter = 0;
                    dataReceived = true;
                }
            }
            catch (Exception ex)
            {
                // On any exception saveCounter steps back by eight, the per-frame batch, with a
                // floor of zero: 20 becomes 12 and 5 becomes 0. The exception text is appended to
                // diag.txt in the working directory, and a failure to write that file is ignored.
                if (saveCounter - 8 >= 0)
                    saveCounter = saveCounter - 8;
                else
                    saveCounter = 0;
                try
                {
                    File.AppendAllText(Directory.GetCurrentDirectory() + "\\diag.txt", Environment.NewLine + Environment.NewLine + ex.ToString());
                }
                catch { }
            }
        }
        /// <summary>
        /// Reads a state word from the record's last four hex chars and maps its bits to the texts
        /// in stavovaZprava_texty, split on ';'. Bit 0 sets the warning label with text 0 and bit 1
        /// the error label with text 1; each label clears when its bit is 0. Bits 3 to 7 (values 8
        /// to 128) each queue a message box with texts 3 to 7. For "000A" (10) the warning clears,
        /// the error shows and text 3 is queued. Offline, nothing happens.
        /// </summary>
        private void ProcessStateCMD(string record)
        {
            if (com_protocol == COM_PROT_OFFLINE) return;
            int state = int.Parse(record.Substring(record.Length - 4, 4), NumberStyles.HexNumber);
            if ((state & 1) != 0)
            {
                showWarningLabel(true, stavovaZprava_texty.Split(';')[0]);
            }
            else
                showWarningLabel(false, stavovaZprava_texty.Split(';')[0]);
            if ((state & 2) != 0)
            {
                showErrorLabel(true, stavovaZprava_texty.Split(';')[1]);
            }
            else
                showErrorLabel(false, stavovaZprava_texty.Split(';')[1]);

            if ((state & 8) != 0)
            {
                // BeginInvoke queues the box on the UI thread so DataRX is not blocked. The
                // timeout is paused while the box is open, and several set bits queue several
                // boxes.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Timeout_disabled();
                    MessageBox.Show(stavovaZprava_texty.Split(';')[3]);
                    Timeout_enabled();
                }));
            }
            if ((state & 16) != 0)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Timeout_disabled();
                    MessageBox.Show(stavovaZprava_texty.Split(';')[4]);
                    Timeout_enabled();
                }));
            }
            if ((state & 32) != 0)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Timeout_disabled();
                    MessageBox.Show(stavovaZprava_texty.Split(';')[5]);
                    Timeout_enabled();
                }));
            }
            if ((state & 64) != 0)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Timeout_disabled();
                    MessageBox.Show(stavovaZprava_texty.Split(';')[6]);
                    Timeout_enabled();
                }));
            }
            if ((state & 128) != 0)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Timeout_disabled();
                    MessageBox.Show(stavovaZprava_texty.Split(';')[7]);
                    Timeout_enabled();
                }));
            }
        }
        /// <summary>
        /// Sets lastOne and lastZero to the first cmd entry whose source equals that of cmd[index],
        /// so reading restarts at the start of that table. index must be a valid cmd position.
        /// </summary>
        private void SetReadPointer(int index)
        {
            for (int i = 0; i < cmd.Count; i++)
            {
                if (cmd[i].source.Equals(cmd[index].source))
                {
                    lastOne = i;
                    lastZero = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the 32 bits of n as '0' and '1' chars, highest bit first, so char k holds bit 31
        /// - k. For example, 5 gives 29 zeros then "101", and a negative value sets char 0.
        /// </summary>
        private string GetBinaryString(int n)
        {
            char[] b = new char[32];
            int pos = 31;
            int i = 0;
            while (i < 32)
            {
                if ((n & (1 << i)) != 0)
                {
                    b[pos] = '1';
                }
                else
                {
                    b[pos] = '0';
                }
                pos--;
                i++;
            }
            return new string(b);
        }

        /// <summary>
        /// Tells every open Form_Table, skipping forms whose Name starts with "a", to load the
        /// backup just read.
        /// </summary>
        private void DisplayZaloha()
        {
            for (int j = 0; j < Form_table.Length; j++)
            {
                if (Form_table[j] != null)
                {
                    if (!Form_table[j].Name.StartsWith("a"))
                    {
                        ((Form_Table)Form_table[j]).LoadZaloha();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the records in saveDataReceived to saveFileDialog_savePar.FileName as sectioned
        /// key=value lines. They follow a [Sys] section with database type, processor ID,
        /// control-unit number and, when one was found, the CRC. Counts are checked first, and a
        /// mismatch shows an error and writes nothing. Any exception shows a different error.
        /// </summary>
        private void SaveParametres()
        {
            try
            {
                ObservableCollection<string> lines = new ObservableCollection<string>();

                // section holds the current header, and a new header is written each time the
                // record SID changes. Because it starts at "81", a first record with SID "01" gets
                // no header.
                string section = "81";
                int i = 0;
                // noOfSystemRows is the expected number of non-record lines: four [Sys] lines plus
                // seven section headers, or one more with the crc line. With every slot filled,
                // the count check passes only when the records produce exactly seven header
                // changes.
                int noOfSystemRows = 11;

                lines.Add("[Sys]");
                lines.Add("typ=" + toolStripStatusLabelDatabaseVersion.Text);
                lines.Add("procesorID=" + getUUID());
                lines.Add("numberCU=" + CUnumber);
                if (!param_crc_sid.Equals("") && crc_found)
                {
                    lines.Add("crc=" + param_crc_value.ToString("X4"));
                    noOfSystemRows = 12;
                }

                for (; i < saveDataReceived.Length; i++)
                {
                    if (saveDataReceived[i] != null)
                    {
                        // The header is the record SID plus 0x80 in hex, so records with SID "61"
                        // fall under [E1]. The test subtracts 128 again to compare against the
                        // record's SID.
                        if (Int32.Parse(section, System.Globalization.NumberStyles.HexNumber) - 128 != Int32.Parse(saveDataReceived[i].Substring(0, 2), System.Globalization.NumberStyles.HexNumber))
                        {
                            section = (int.Parse(saveDataReceived[i].Substring(0, 2), NumberStyles.HexNumber) + 128).ToString("X2");
                            lines.Add("[" + section + "]");
                        }
                        // A record "6105ABCD1234" becomes the line "05=ABCD1234": chars 2 and 3
                        // are the key and the rest is the value.
                        lines.Add(saveDataReceived[i].Substring(2, 2) + "=" + saveDataReceived[i].Substring(4));
                    }
                }

                // i equals saveDataReceived.Length here, so this check needs exactly one slot per
                // saveCMD entry.
                if (!(saveCMD.Count == i))
                {
                    ShowErrorDialog(labels[4], labels[47], 0);
                    return;
                }
                if (!(saveCMD.Count + noOfSystemRows == lines.Count))
                {
                    ShowErrorDialog(labels[4], labels[47], 0);
                    return;
                }


                // WriteAllLines replaces any existing file at that path.
                File.WriteAllLines(saveFileDialog_savePar.FileName, lines);
                ShowErrorDialog(labels[2], labels[3], 3);
            }
            catch (Exception)
            {
                ShowErrorDialog(labels[4], labels[52], 0);
                return;
            }
        }

        // Toolstrip DropDown items
        private void ToolStripMenuItem_Shortcut_Serial_Click(object sender, EventArgs e)
        {
            // When already connected by serial, the shortcut reruns nacti_HW_klic. A Bluetooth
            // connection gives an error, and offline it connects to the saved COM port.
            switch (com_protocol)
            {
                case COM_PROT_SERIAL:
                    nacti_HW_klic(true);
                    break;
                case COM_PROT_BLUETOOTH:
                    ShowErrorDialog(labels[4], labels[38], 0);
                    break;
                case COM_PROT_OFFLINE:
                    SerialConnection.connect(Settings.Default.COM_port, false);
                    break;
            }
        }

        private void ToolStripMenuItem_Serial_Click(object sender, EventArgs e)
        {
            OpenForm_SerialConnection();
        }

        /// <summary>
        /// Opens the serial connection form modally.
        /// </summary>
        private void OpenForm_SerialConnection()
        {
            SerialConnection.ShowDialog();
        }

        private void ToolStripMenuItem_Bluetooth_Click(object sender, EventArgs e)
        {
            OpenForm_BluetoothConnection();
        }

        private void ToolStripMenuItem_Shortcut_Bluetooth_Click(object sender, EventArgs e)
        {
            // Mirrors the serial shortcut: a serial connection gives an error, a Bluetooth one
            // reruns nacti_HW_klic, and offline it auto-connects.
            switch (com_protocol)
            {
                case COM_PROT_SERIAL:
                    ShowErrorDialog(labels[4], labels[37], 0);
                    break;
                case COM_PROT_BLUETOOTH:
                    nacti_HW_klic(true);
                    break;
                case COM_PROT_OFFLINE:
                    BluetoothConnection.autoConnect(false);
                    break;
            }
        }

        /// <summary>
        /// Opens the Bluetooth connection form modally.
        /// </summary>
        private void OpenForm_BluetoothConnection()
        {
            BluetoothConnection.ShowDialog();
        }

        /// <summary>
        /// Owner-draws each tab: the selected tab is filled aqua and the others white smoke. The
        /// title is drawn in bold at the tab's corner moved by 2,2, and the close image is drawn
        /// near the right edge. The image, brush and font are created and disposed on every draw.
        /// </summary>
        private void tabControl_Containter_DrawItem(object sender, DrawItemEventArgs e)
        {
            Image closeImage = new Bitmap(CloseImage);
            Rectangle r = e.Bounds;
            r = tabControl_Containter.GetTabRect(e.Index);
            r.Offset(2, 2);
            Brush TitleBrush = new SolidBrush(Color.Black);
            Font TitleFont = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);
            string title = tabControl_Containter.TabPages[e.Index].Text;
            if (e.Index == this.tabControl_Containter.SelectedIndex)
                e.Graphics.FillRectangle(Brushes.Aqua, e.Bounds);
            else
                e.Graphics.FillRectangle(Brushes.WhiteSmoke, e.Bounds);
            e.Graphics.DrawString(title, TitleFont, TitleBrush, new PointF(r.X, r.Y));
            if (tabControl_Containter.SelectedIndex > -1)
            {
                // The close image's X is r.X plus the tab width minus _imageLocation.X and 5. Its
                // Y is _imageLocation.Y as given, not relative to the tab.
                e.Graphics.DrawImage(closeImage, new Point(r.X + (this.tabControl_Containter.GetTabRect(e.Index).Width - this._imageLocation.X - 5), _imageLocation.Y));
            }
            closeImage.Dispose();
            TitleBrush.Dispose();
            TitleFont.Dispose();

        }

        /// <summary>
        /// Closes the selected tab when the click falls in a 16 by 16 box placed _imgHitArea.X
        /// pixels left of the tab's right edge and _imgHitArea.Y down. For a 100-pixel tab and
        /// _imgHitArea.X of 20, the box starts 80 pixels right of the tab's left edge. Every form
        /// whose Name equals the tab's Name is closed before the page is removed.
        /// </summary>
        private void tabControl_Containter_MouseClick(object sender, MouseEventArgs e)
        {
            TabControl tc = (TabControl)sender;
            Point p = e.Location;
            int _tabWidth = 0;
            // With no tab there is no tab rectangle (GetTabRect(-1) throws).
            if (tabControl_Containter.SelectedIndex > -1)
            {
                _tabWidth = this.tabControl_Containter.GetTabRect(tc.SelectedIndex).Width - (_imgHitArea.X);
                Rectangle r = tabControl_Containter.GetTabRect(tc.SelectedIndex);
                r.Offset(_tabWidth, _imgHitArea.Y);
                r.Width = 16;
                r.Height = 16;
                if (r.Contains(p))
                {
                    TabPage tp = tc.TabPages[tc.SelectedIndex];
                    for (int i = 0; i < Form_table.Length; i++)
                    {
                        if (Form_table[i] != null)
                            if (tc.SelectedTab.Name.Equals(Form_table[i].Name))
                                Form_table[i].Close();
                    }
                    tc.TabPages.Remove(tp);
                }
            }
        }

        /// <summary>
        /// Sets size 8 on every Form_Table, skipping "a" forms, moves the OK mark to this item and
        /// saves the size in the settings. The other size items do the same with 12, 26, 32 and 48.
        /// </summary>
        private void smallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int k = 0; k < Form_table.Length; k++)
            {
                if (Form_table[k] != null)
                {
                    if (!Form_table[k].Name.StartsWith("a"))
                        ((Form_Table)Form_table[k]).ChangeFont(8);
                }
            }
            smallToolStripMenuItem.Image = Resources.OK;
            standardToolStripMenuItem.Image = null;
            bigToolStripMenuItem.Image = null;
            biggerToolStripMenuItem.Image = null;
            gigantToolStripMenuItem.Image = null;
            Settings.Default.Font = 8;
            Settings.Default.Save();
        }

        /// <summary>
        /// Same as the small size, with 12.
        /// </summary>
        private void standardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int k = 0; k < Form_table.Length; k++)
            {
                if (Form_table[k] != null)
                {
                    if (!Form_table[k].Name.StartsWith("a"))
                        ((Form_Table)Form_table[k]).ChangeFont(12);
                }
            }
            smallToolStripMenuItem.Image = null;
            standardToolStripMenuItem.Image = Resources.OK;
            bigToolStripMenuItem.Image = null;
            biggerToolStripMenuItem.Image = null;
            gigantToolStripMenuItem.Image = null;
            Settings.Default.Font = 12;
            Settings.Default.Save();
        }

        /// <summary>
        /// Same as the small size, with 26.
        /// </summary>
        private void bigToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int k = 0; k < Form_table.Length; k++)
            {
                if (Form_table[k] != null)
                {
                    if (!Form_table[k].Name.StartsWith("a"))
                        ((Form_Table)Form_table[k]).ChangeFont(26);
                }
            }
            smallToolStripMenuItem.Image = null;
            standardToolStripMenuItem.Image = null;
            bigToolStripMenuItem.Image = Resources.OK;
            biggerToolStripMenuItem.Image = null;
            gigantToolStripMenuItem.Image = null;
            Settings.Default.Font = 26;
            Settings.Default.Save();
        }

        /// <summary>
        /// Same as the small size, with 32.
        /// </summary>
        private void biggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int k = 0; k < Form_table.Length; k++)
            {
                if (Form_table[k] != null)
                {
                    if (!Form_table[k].Name.StartsWith("a"))
                        ((Form_Table)Form_table[k]).ChangeFont(32);
                }
            }
            smallToolStripMenuItem.Image = null;
            standardToolStripMenuItem.Image = null;
            bigToolStripMenuItem.Image = null;
            biggerToolStripMenuItem.Image = Resources.OK;
            gigantToolStripMenuItem.Image = null;
            Settings.Default.Font = 32;
            Settings.Default.Save();
        }

        /// <summary>
        /// Same as the small size, with 48.
        /// </summary>
        private void gigantToolStripMenuItem_Click(object sender, EventArgs e)
        {
            for (int k = 0; k < Form_table.Length; k++)
            {
                if (Form_table[k] != null)
                {
                    if (!Form_table[k].Name.StartsWith("a"))
                        ((Form_Table)Form_table[k]).ChangeFont(48);
                }
            }
            smallToolStripMenuItem.Image = null;
            standardToolStripMenuItem.Image = null;
            bigToolStripMenuItem.Image = null;
            biggerToolStripMenuItem.Image = null;
            gigantToolStripMenuItem.Image = Resources.OK;
            Settings.Default.Font = 48;
            Settings.Default.Save();
        }
    }
}
