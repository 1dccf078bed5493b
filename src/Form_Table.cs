/*
 * Shows the rows of the DataTable DB as a parameter grid and turns each row's incoming hex-coded
 * reading into a cell whose kind depends on the row's control code. Form_Table_Load builds the
 * grid once: columns, one row per DB row, and per-row arrays taken from DB column 10 (control
 * code), 2 (per-user access letters), 7 (bit mask), 12 (koef) and 13 (offset). Readings then
 * arrive through updateValues, which stores them in values and calls the matching insert method;
 * resizeObjects replays the stored readings after font or size changes. Edits in column 1 are
 * written back through Program.main.SendData_write, using the address held in DB column 5. The 100
 * ms timers restore the resizeEN and writeEN gates and refresh the grid, and the one-second timer
 * marks values that differ from the factory and backup columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FenviRa
{
    public partial class Form_Table : Form
    {
        /// <summary>
        /// Like the other cell arrays below, this holds one lazily created cell per grid row,
        /// indexed by row number, so the fixed length of 120 is the largest row count these arrays
        /// can serve. These are the SW key combo cells of column 5; Reload and Form_Table_Load
        /// create them.
        /// </summary>
        public DataGridViewComboBoxCell[] ComboBoxCell_SWkey = new DataGridViewComboBoxCell[120];
        /// <summary>
        /// Column 1 combo cells for rows with control code "C", created on the first insertComboBox
        /// call for the row and reused after that.
        /// </summary>
        DataGridViewComboBoxCell[] ComboBoxCell = new DataGridViewComboBoxCell[120];
        /// <summary>
        /// Column 1 check box cells for "X" and "XG" rows; CellMouseDown toggles them and
        /// SaveCheckBoxValues reads them.
        /// </summary>
        DataGridViewCheckBoxCell[] CheckBoxCell = new DataGridViewCheckBoxCell[120];
        /// <summary>
        /// Holds DataGridViewDisableButtonCell objects for "B" and "BZ" rows; the code casts back
        /// to that type whenever it reads or sets Enabled.
        /// </summary>
        DataGridViewButtonCell[] ButtonCell = new DataGridViewButtonCell[120];
        /// <summary>
        /// Column 1 cells of "SG" rows, which show the value as text next to a bar image sized in
        /// insertProgressbar.
        /// </summary>
        TextAndImageCell[] ProgressBarCell = new TextAndImageCell[120];
        /// <summary>
        /// Column 1 number cells of "S" rows; their decimal places and step are fixed by koef when
        /// the cell is first made.
        /// </summary>
        NumericUpDownCell[] NumCell = new NumericUpDownCell[120];
        /// <summary>
        /// Column 1 cells of "V" rows, which show a value, a colored brush and, for editing users,
        /// a second label text.
        /// </summary>
        TextAndLabelCell[] LabelCell = new TextAndLabelCell[120];
        /// <summary>
        /// Column 1 cells of "G" rows, drawn as a check box with a brush that is black when set and
        /// light gray when clear.
        /// </summary>
        CheckBoxAndImageCell[] checkBoxAndImage = new CheckBoxAndImageCell[120];
        
        /// <summary>
        /// Column 6 check box cells of "X" and "XG" rows; addZalohaCell makes a new one on every
        /// call rather than reusing the old one.
        /// </summary>
        DataGridViewCheckBoxCell[] CheckBoxCell_tov_nast = new DataGridViewCheckBoxCell[120];
        /// <summary>
        /// Column 7 counterparts of the column 6 check box cells, also made anew by each
        /// addZalohaCell call.
        /// </summary>
        DataGridViewCheckBoxCell[] CheckBoxCell_zaloha = new DataGridViewCheckBoxCell[120];
        /// <summary>
        /// Column 6 cells of "G" rows, made anew by each addZalohaCell call.
        /// </summary>
        CheckBoxAndImageCell[] checkBoxAndImage_tov_nast = new CheckBoxAndImageCell[120];
        /// <summary>
        /// Column 7 cells of "G" rows, made anew by each addZalohaCell call.
        /// </summary>
        CheckBoxAndImageCell[] checkBoxAndImage_zaloha = new CheckBoxAndImageCell[120];
        /// <summary>
        /// The last number editor that lost focus, set by NumericUpDown_Leave; DataGridView1_KeyUp
        /// reads the typed value from it, so it stays null until an editor has been left once.
        /// </summary>
        NumericUpDown Nud_Edit;

        /// <summary>
        /// Gate for resizeObjects: each run clears it and starts resizeEN_timer, whose tick sets it
        /// again, so at most one rebuild runs per 100 ms and calls in between do nothing.
        /// </summary>
        bool resizeEN = true;
        /// <summary>
        /// While false, insertCheckBox, insertComboBox and insertBinaryView update only the style
        /// and leave the shown value alone, so a reading arriving just after a user change does not
        /// overwrite it; writeDataEN_timer sets it back after 100 ms.
        /// </summary>
        bool writeEN = true;

        /// <summary>
        /// Set at the end of Form_Table_Load; until then updateValues and resizeObjects return
        /// without work, and afterwards OnLoad no longer raises Load.
        /// </summary>
        bool InitCompleted = false;

        /// <summary>
        /// When set, the next Resize clears it and skips the delayed BringToFront; only that one
        /// resize is skipped.
        /// </summary>
        public bool bringLock = false;

        /// <summary>
        /// Parameter table read by Form_Table_Load; it must be filled before the form loads, and
        /// its row order is the grid row order used by every per-row array.
        /// </summary>
        public DataTable DB = new DataTable();

        /// <summary>
        /// DB column 10 per row; the control code chooses which insert method handles the row's
        /// readings and which edit path applies.
        /// </summary>
        private string[] control;
        /// <summary>
        /// Last reading stored per row, replayed by resizeObjects; Form_Table_Load sets every entry
        /// to "00000000" so the fixed-position substrings work before any reading arrives.
        /// </summary>
        private string[] values;
        /// <summary>
        /// Added after scaling: a raw value r is shown as r * koef + offset; 0 when DB column 13 is
        /// empty.
        /// </summary>
        private float[] offset;
        /// <summary>
        /// Scale per row from DB column 12, 1 when empty; it also chooses the display precision:
        /// below 0.1 two decimals, below 1 one decimal, otherwise whole numbers.
        /// </summary>
        private float[] koef;
        /// <summary>
        /// Snapshot of the column 1 check state of "G", "X" and "XG" rows, taken by
        /// SaveCheckBoxValues and combined into a register value by useMask.
        /// </summary>
        private bool[] checkBoxValues;
        /// <summary>
        /// Rows marked true get DodgerBlue value text after each update; filled from
        /// paramsChanged_s in Form_Table_Load.
        /// </summary>
        public bool[] paramsChanged;
        /// <summary>
        /// One character per DB row, where 'T' marks a changed parameter; when set it must be at
        /// least as long as DB has rows, because it is indexed by row.
        /// </summary>
        public string paramsChanged_s;
        /// <summary>
        /// DB column 7 per row, parsed with int.Parse as a decimal integer whose bits select the
        /// row's flag inside a register value.
        /// </summary>
        private string[] mask;
        /// <summary>
        /// DB column 2 per row; the character at index Program.main.user decides access for the
        /// current user: 'N' hides the row, 'V' makes it read-only and 'E' allows editing.
        /// </summary>
        private string[] toDisplay;
        /// <summary>
        /// Whether a click on the row's check box may toggle it; insertCheckBox and
        /// insertBinaryView set it from the status code and user access.
        /// </summary>
        private bool[] CheckBoxEnabled;
        /// <summary>
        /// Column of the cell being edited, set in CellBeginEdit; the Enter handlers act only when
        /// it is 1, and CellLeave sets it to 0 for "X" and "XG" rows.
        /// </summary>
        private int CurCol;
        /// <summary>
        /// Row of the cell being edited, set in CellBeginEdit and used by the key handlers to find
        /// the row's address, koef and offset.
        /// </summary>
        private int CurRow;

        /// <summary>
        /// One-shot 100 ms timer that reopens the resizeEN gate.
        /// </summary>
        private Timer resizeEN_timer = new Timer();
        /// <summary>
        /// One-shot 100 ms timer that sets writeEN back to true; restarting it while running pushes
        /// the end back.
        /// </summary>
        private Timer writeDataEN_timer = new Timer();
        /// <summary>
        /// Repeating 100 ms timer that repaints the grid and re-applies row_visible; LoadZaloha
        /// pauses it while it runs.
        /// </summary>
        private Timer update_timer = new Timer();
        /// <summary>
        /// One-shot 100 ms timer that brings the form to front after a resize.
        /// </summary>
        private Timer bring_timer = new Timer();
        /// <summary>
        /// Repeating one-second timer that colors mismatches against columns 6 and 7; started only
        /// when both columns are visible.
        /// </summary>
        private Timer update_gui_timer = new Timer();

        /// <summary>
        /// Indexed by dialog code 1 to 4, so only one question box per code can be open at a time.
        /// </summary>
        private bool[] dialogOpen = new bool[10];
        /// <summary>
        /// Incremented when a question box closes; each later insertDialog call that finds it above
        /// zero decrements it and shows nothing, so one reading is skipped per closed box.
        /// </summary>
        private int dialogDelay = 0;

        public string database;
        /// <summary>
        /// One character per row, 'V' or 'E' picking the visible or editable SW key choice and any
        /// other character the invisible one; when null, the default comes from toDisplay at
        /// Program.main.SWkeyLevel.
        /// </summary>
        public string SWkeyData;

        /// <summary>
        /// True until the first check box toggle on an "X" row; that first toggle leaves writeEN
        /// set, later ones clear it. CellLeave sets it back to true.
        /// </summary>
        private bool firstClick = true;
        /// <summary>
        /// While true, the next CellMouseUp only clears it and returns; CellLeave sets it again
        /// when leaving an "A" row, so the first mouse up after that does not change the text
        /// selection.
        /// </summary>
        private bool firstClick_ascii = true;
        /// <summary>
        /// Set by a double-click in an "A" row so the mouse up that follows keeps the select-all
        /// instead of replacing it.
        /// </summary>
        private bool doubleClick = false;
        /// <summary>
        /// Character index found at mouse down in an "A" cell; mouse up selects the text between it
        /// and the release position.
        /// </summary>
        private int CursorStartPosition = 0;

        /// <summary>
        /// Wanted visibility per row, set in Form_Table_Load and updateValues and applied to the
        /// grid on every update_timer tick.
        /// </summary>
        private bool[] row_visible;

        /// <summary>
        /// Values of Program.main.com_protocol; with COM_PROTOCOL_OFF, updateValues replaces the
        /// first four characters of each reading with "FFFF".
        /// </summary>
        private const int COM_PROTOCOL_OFF = 0;
        private const int COM_PROTOCOL_SERIAL = 1;
        private const int COM_PROTOCOL_BT = 2;

        private const int DIALOG_DELAY = 1;

        private bool notlastColumn = true;
        
        /// <summary>
        /// Creates the grid and sets up the timers' intervals and handlers; no timer starts here,
        /// update_timer starts at the end of Form_Table_Load and the one-second timer through
        /// update_gui_EN.
        /// </summary>
        public Form_Table()
        {
            InitializeComponent();
            // Buffers the form's own painting; the grid is a DataGridViewDoubleBuffered as well.
            DoubleBuffered = true;

            resizeEN_timer.Interval = 100;
            resizeEN_timer.Tick += new EventHandler(resizeEN_timer_Tick);

            writeDataEN_timer.Interval = 100;
            writeDataEN_timer.Tick += new EventHandler(writeDataEN_timer_Tick);

            update_timer.Interval = 100;
            update_timer.Tick += new EventHandler(update_timer_Tick);

            bring_timer.Interval = 100;
            bring_timer.Tick += new EventHandler(bring_timer_Tick);

            update_gui_timer.Interval = 1000;
            update_gui_timer.Tick += new EventHandler(Update_gui_timer_Tick);
            // Repaints the whole form on every resize rather than only the newly shown area.
            ResizeRedraw = true;
        }

        /// <summary>
        /// Starts or stops the one-second comparison against the factory and backup columns; Reload
        /// and Form_Table_Load start it when both of those columns are visible.
        /// </summary>
        public void update_gui_EN(bool state)
        {
            if (state)
            {
                update_gui_timer.Start();
            }
            else
            {
                update_gui_timer.Stop();
            }
        }

        /// <summary>
        /// Starts or stops the 100 ms repaint and visibility timer.
        /// </summary>
        public void update_EN(bool state)
        {
            if (state)
            {
                update_timer.Start();
            }
            else
            {
                update_timer.Stop();
            }
        }

        /// <summary>
        /// For each row that has values in columns 1, 6 and 7, makes a text from column 1 and
        /// paints column 6 or 7 yellow when its text differs and white when it matches. "S" rows
        /// are first reformatted to the same precision addZalohaCell uses, so that, for example,
        /// with koef 0.01 the value "3.1" becomes "3.10" and matches a stored "3.10".
        /// </summary>
        private void Update_gui_timer_Tick(object sender, EventArgs e)
        {
            string value_display = "";
            float value_display_f = 0;

            // Runs over DB rows and indexes the grid with the same number, which relies on the
            // grid having one row per DB row in the same order.
            for (int i = 0; i < DB.Rows.Count; i++)
            {
                // Rows missing any of the three values are left with their current colors.
                if ((dataGridView1.Rows[i].Cells[7].Value != null) && (dataGridView1.Rows[i].Cells[6].Value != null) && (dataGridView1.Rows[i].Cells[1].Value != null))
                {
                    if (control[i].Equals("S"))
                    {
                        
                        // The same three precision bands as insertNumCell and addZalohaCell,
                        // checked in order: koef 0.05 gives two decimals, 0.5 gives one, 2 gives
                        // none.
                        if (koef[i] < 0.1)
                        {
                            if (float.TryParse(dataGridView1.Rows[i].Cells[1].Value.ToString(), out value_display_f))
                                value_display = value_display_f.ToString("0.00");
                            else value_display = dataGridView1.Rows[i].Cells[1].Value.ToString();
                        }
                        else if (koef[i] < 1)
                        {
                            if (float.TryParse(dataGridView1.Rows[i].Cells[1].Value.ToString(), out value_display_f))
                                value_display = value_display_f.ToString("0.0");
                            else value_display = dataGridView1.Rows[i].Cells[1].Value.ToString();
                        }
                        else if (koef[i] >= 1)
                        {
                            if (float.TryParse(dataGridView1.Rows[i].Cells[1].Value.ToString(), out value_display_f))
                                value_display = value_display_f.ToString("0");
                            else value_display = dataGridView1.Rows[i].Cells[1].Value.ToString();
                        }
                        else
                        {
                            // Reached only when koef is NaN, since every comparison above is then
                            // false; the text is then compared as it stands.
                            value_display = dataGridView1.Rows[i].Cells[1].Value.ToString();
                        }
                    }
                    else
                    {
                        // Rows other than "S" are compared as exact text, so matching relies on
                        // addZalohaCell writing the same text as the column 1 cell shows.
                        value_display = dataGridView1.Rows[i].Cells[1].Value.ToString();
                    }
                    

                    // Exact, case-sensitive comparison, so "12.30" and "12.3" count as different.
                    if (value_display.Equals(dataGridView1.Rows[i].Cells[6].Value.ToString()))
                    {
                        dataGridView1.Rows[i].Cells[6].Style.BackColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        dataGridView1.Rows[i].Cells[6].Style.BackColor = System.Drawing.Color.Yellow;
                    }

                    if (value_display.Equals(dataGridView1.Rows[i].Cells[7].Value.ToString()))
                    {
                        dataGridView1.Rows[i].Cells[7].Style.BackColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        dataGridView1.Rows[i].Cells[7].Style.BackColor = System.Drawing.Color.Yellow;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once 100 ms after a resize and then stops itself.
        /// </summary>
        private void bring_timer_Tick(object sender, EventArgs e)
        {
            BringToFront();
            bring_timer.Stop();
        }

        /// <summary>
        /// Repaints the grid and re-applies each row's wanted visibility. Any exception is
        /// swallowed, so a failed tick is simply retried by the next one 100 ms later.
        /// </summary>
        private void update_timer_Tick(object sender, EventArgs e)
        {
                try
                {
                    dataGridView1.Refresh();
                    // row_visible has one entry per DB row, and its index is passed as the grid
                    // row.
                    for (int i = 0; i < row_visible.Length; i++)
                    {
                        dataGridView_RowVisible(dataGridView1, i, row_visible[i]);
                    }
                }
                catch
                {

                }
        }

        /// <summary>
        /// Ends the 100 ms resize lockout; stopping first makes the timer fire only once.
        /// </summary>
        private void resizeEN_timer_Tick(object sender, EventArgs e)
        {
            resizeEN_timer.Stop();
            resizeEN = true;
        }

        /// <summary>
        /// Ends the 100 ms write lockout; stopping first makes the timer fire only once.
        /// </summary>
        private void writeDataEN_timer_Tick(object sender, EventArgs e)
        {
            writeDataEN_timer.Stop();
            writeEN = true;
        }

        /// <summary>
        /// Keeps the form on top after each move and tells the main form so it can react.
        /// </summary>
        private void Form_Table_LocationChanged(object sender, EventArgs e)
        {
            this.BringToFront();
            Program.main.Form_Table_Moved();
        }
        /// <summary>
        /// Re-applies language-dependent headers and texts, row access for the current user, SW key
        /// combos, column visibility, font and backup values. It needs Form_Table_Load to have run
        /// first, because it uses the existing columns, the control array and row 0.
        /// </summary>
        public void Reload()
        {
            string dropdown = "";
            string[] row;
            // Drops the column 1 combo cells and all SW key cells, so insertComboBox and the loop
            // below build new ones with the current texts.
            for (int i = 0; i < ComboBoxCell.Length; i++)
            {
                ComboBoxCell[i] = null;
                ComboBoxCell_SWkey[i] = null;
            }

            // Language codes match those in Form_Table_Load; dropdown holds the three SW key
            // choices in a fixed order of invisible, visible, editable, which the index-based
            // picks below depend on.
            switch (Properties.Settings.Default.Language)
            {
                case "EN":
                    dataGridView1.Columns[0].HeaderText = "Name";
                    dataGridView1.Columns[1].HeaderText = "Value";
                    dataGridView1.Columns[2].HeaderText = "Unit";
                    dataGridView1.Columns[3].HeaderText = "Text";
                    dataGridView1.Columns[4].HeaderText = "Raw data";
                    dataGridView1.Columns[5].HeaderText = "SW key";
                    dataGridView1.Columns[6].HeaderText = "Factory setup";
                    dataGridView1.Columns[7].HeaderText = "Backup";

                    dropdown = "Invisible;Visible;Editable";
                    break;

                case "CZ":
                    dataGridView1.Columns[0].HeaderText = "Název";
                    dataGridView1.Columns[1].HeaderText = "Hodnota";
                    dataGridView1.Columns[2].HeaderText = "Jednotka";
                    dataGridView1.Columns[3].HeaderText = "Text";
                    dataGridView1.Columns[4].HeaderText = "Raw data";
                    dataGridView1.Columns[5].HeaderText = "SW klíč";
                    dataGridView1.Columns[6].HeaderText = "Tovární nastavení";
                    dataGridView1.Columns[7].HeaderText = "Záloha";

                    dropdown = "Neviditelné;Viditelné;Editovatelné";
                    break;

                case "DE":
                    dataGridView1.Columns[0].HeaderText = "Name";
                    dataGridView1.Columns[1].HeaderText = "Wert";
                    dataGridView1.Columns[2].HeaderText = "Einheit";
                    dataGridView1.Columns[3].HeaderText = "Text";
                    dataGridView1.Columns[4].HeaderText = "Raw data";
                    dataGridView1.Columns[5].HeaderText = "SW-Taste";
                    dataGridView1.Columns[6].HeaderText = "Factory Default";
                    dataGridView1.Columns[7].HeaderText = "Sicherung";

                    dropdown = "Unsichtbar;Sichtbar;Bearbeitbar";
                    break;

                case "PL":
                    dataGridView1.Columns[0].HeaderText = "Nazwa";
                    dataGridView1.Columns[1].HeaderText = "Wartość";
                    dataGridView1.Columns[2].HeaderText = "Jednostka";
                    dataGridView1.Columns[3].HeaderText = "Text";
                    dataGridView1.Columns[4].HeaderText = "Raw data";
                    dataGridView1.Columns[5].HeaderText = "Klucz SW";
                    dataGridView1.Columns[6].HeaderText = "Domyślne ustawienia fabryczne";
                    dataGridView1.Columns[7].HeaderText = "Kopia zapasowa";

                    dropdown = "Niewidoczne;Widoczne;Edytowalne";
                    break;

                case "RJ":
                    dataGridView1.Columns[0].HeaderText = "имя";
                    dataGridView1.Columns[1].HeaderText = "значение";
                    dataGridView1.Columns[2].HeaderText = "единица измерения";
                    dataGridView1.Columns[3].HeaderText = "Text";
                    dataGridView1.Columns[4].HeaderText = "Raw data";
                    dataGridView1.Columns[5].HeaderText = "программный ключ";
                    dataGridView1.Columns[6].HeaderText = "Заводские настройки";
                    dataGridView1.Columns[7].HeaderText = "Резервное копирование";

                    dropdown = "Невидимый;Видимый;Редактируемый";
                    break;
            }

            // Re-read here because the user index or the table may have changed since load; the
            // other per-row arrays are not rebuilt.
            toDisplay = DB.Rows.Cast<DataRow>().Select(dataRow => dataRow[2].ToString()).ToArray();

            // Writes the six strings from DB_getRow into columns 0 to 5, which also empties the
            // value and raw columns until the next reading refills them.
            for (int i = 0; i < control.Length; i++)
            {
                row = DB_getRow(DB, i);
                for (int j = 0; j < row.Length; j++)
                {
                    dataGridView_SetText(dataGridView1, row[j], i, j);
                    // Visibility and read-only are set on every pass of the inner loop, always
                    // with the same result for the row.
                    if (toDisplay[i][Program.main.user].Equals('N')) dataGridView_RowVisible(dataGridView1, i, false);
                    else dataGridView_RowVisible(dataGridView1, i, true);

                    if (toDisplay[i][Program.main.user].Equals('V')) dataGridView1.Rows[i].ReadOnly = true;
                    else dataGridView1.Rows[i].ReadOnly = false;
                }
            }
            // SW key combos are rebuilt for every DB row, in the same way as in Form_Table_Load.
            for (int i = 0; i < DB.Rows.Count; i++)
            {
                string[] choices = dropdown.Split(';');
                // Always true here, because the loop at the top cleared every entry, so each
                // Reload makes fresh cells.
                if (ComboBoxCell_SWkey[i] == null)
                {
                    ComboBoxCell_SWkey[i] = new DataGridViewComboBoxCell();
                    dataGridView1[5, i] = ComboBoxCell_SWkey[i];
                    dataGridView1[5, i].ReadOnly = false;

                }
                // The choices offered follow the current user's access: 'V' offers invisible and
                // visible, 'E' offers all three, and anything else only invisible.
                switch (toDisplay[i][Program.main.user])
                {
                    case 'V':
                        ComboBoxCell_SWkey[i].Items.AddRange(new object[] { choices[0], choices[1] });
                        break;
                    case 'E':
                        ComboBoxCell_SWkey[i].Items.AddRange(new object[] { choices[0], choices[1], choices[2] });
                        break;
                    default:
                        ComboBoxCell_SWkey[i].Items.AddRange(new object[] { choices[0] });
                        break;
                }
                // The selected choice comes from SWkeyData when it is set, otherwise from the
                // row's access letter at Program.main.SWkeyLevel, with the same letter mapping as
                // the choices above.
                if (SWkeyData == null)
                {
                    switch (toDisplay[i][Program.main.SWkeyLevel])
                    {
                        case 'V':
                            dataGridView1[5, i].Value = choices[1];
                            break;
                        case 'E':
                            dataGridView1[5, i].Value = choices[2];
                            break;
                        default:
                            dataGridView1[5, i].Value = choices[0];
                            break;
                    }
                }
                else
                {
                    switch (SWkeyData[i])
                    {
                        case 'V':
                            dataGridView1[5, i].Value = choices[1];
                            break;
                        case 'E':
                            dataGridView1[5, i].Value = choices[2];
                            break;
                        default:
                            dataGridView1[5, i].Value = choices[0];
                            break;
                    }
                }


            }

            // After a reload, the raw data column shows only for user index 3 with raw mode on,
            // while Form_Table_Load shows it whenever raw mode is on.
            if (Program.main.rawData && Program.main.user == 3) dataGridView1.Columns[4].Visible = true;
            else dataGridView1.Columns[4].Visible = false;

            if (Program.main.ZobrazitZalohu)
            {
                dataGridView1.Columns[6].Visible = true;
                dataGridView1.Columns[7].Visible = true;
            }
            else
            {
                dataGridView1.Columns[6].Visible = false;
                dataGridView1.Columns[7].Visible = false;
            }

            // The font is applied before resizeObjects rebuilds the cells; the current cell is
            // moved to row 0 first, so an empty DB throws here.
            ChangeFont(Properties.Settings.Default.Font);
            dataGridView1.CurrentCell = dataGridView1.Rows[0].Cells[0];
            resizeObjects();
            LoadZaloha();

            // The comparison timer is started here but not stopped when the columns are hidden.
            if (dataGridView1.Columns[6].Visible && dataGridView1.Columns[7].Visible) update_gui_EN(true);
        }

        // Mono raises Load again whenever the window is made anew (a border style change does
        // that, e.g. on moving into a tab); .NET raises it once, and Form_Table_Load builds the grid.
        protected override void OnLoad(EventArgs e)
        {
            // Calls the base method, and so raises Load, only while the grid has not been built
            // yet.
            if (!InitCompleted) base.OnLoad(e);
        }

        /// <summary>
        /// Builds the grid from DB in a fixed order: columns first, then the per-row arrays, then
        /// one grid row per DB row, and finally the font and cell rebuild. InitCompleted must be
        /// set before resizeObjects, because resizeObjects does nothing without it.
        /// </summary>
        private void Form_Table_Load(object sender, EventArgs e)
        {
            string dropdown = "";
            switch (Properties.Settings.Default.Language)
            {
                case "EN":
                    dataGridView1.Columns.Add("Name", "Name");
                    dataGridView1.Columns.Add("Value", "Value");
                    dataGridView1.Columns.Add("Unit", "Unit");
                    dataGridView1.Columns.Add("Text", "Text");
                    dataGridView1.Columns.Add("RawData", "Raw Data");
                    dataGridView1.Columns.Add("SWKey", "SW key");
                    dataGridView1.Columns.Add("TovNast", "Factory setup");
                    dataGridView1.Columns.Add("Zaloha", "Backup");

                    dropdown = "Invisible;Visible;Editable";
                    break;

                case "CZ":
                    dataGridView1.Columns.Add("Name", "Název");
                    dataGridView1.Columns.Add("Value", "Hodnota");
                    dataGridView1.Columns.Add("Unit", "Jednotka");
                    dataGridView1.Columns.Add("Text", "Text");
                    dataGridView1.Columns.Add("RawData", "Raw Data");
                    dataGridView1.Columns.Add("SWKey", "SW klíč");
                    dataGridView1.Columns.Add("TovNast", "Tovární nastavení");
                    dataGridView1.Columns.Add("Zaloha", "Záloha");

                    dropdown = "Neviditelné;Viditelné;Editovatelné";
                    break;

                case "DE":
                    dataGridView1.Columns.Add("Name", "Name");
                    dataGridView1.Columns.Add("Value", "Wert");
                    dataGridView1.Columns.Add("Unit", "Einheit");
                    dataGridView1.Columns.Add("Text", "Text");
                    dataGridView1.Columns.Add("RawData", "Raw Data");
                    dataGridView1.Columns.Add("SWKey", "SW-Taste");
                    dataGridView1.Columns.Add("TovNast", "Factory Default");
                    dataGridView1.Columns.Add("Zaloha", "Sicherung");

                    dropdown = "Unsichtbar;Sichtbar;Bearbeitbar";
                    break;

                case "PL":
                    dataGridView1.Columns.Add("Name", "Nazwa");
                    dataGridView1.Columns.Add("Value", "Wartość");
                    dataGridView1.Columns.Add("Unit", "Jednostka");
                    dataGridView1.Columns.Add("Text", "Text");
                    dataGridView1.Columns.Add("RawData", "Raw Data");
                    dataGridView1.Columns.Add("SWKey", "Klucz SW");
                    dataGridView1.Columns.Add("TovNast", "Domyślne ustawienia fabryczne");
                    dataGridView1.Columns.Add("Zaloha", "Kopia zapasowa");

                    dropdown = "Niewidoczne;Widoczne;Edytowalne";
                    break;

                case "RJ":
                    dataGridView1.Columns.Add("Name", "имя");
                    dataGridView1.Columns.Add("Value", "значение");
                    dataGridView1.Columns.Add("Unit", "единица измерения");
                    dataGridView1.Columns.Add("Text", "Text");
                    dataGridView1.Columns.Add("RawData", "Raw Data");
                    dataGridView1.Columns.Add("SWKey", "программный ключ");
                    dataGridView1.Columns.Add("TovNast", "Заводские настройки");
                    dataGridView1.Columns.Add("Zaloha", "Резервное копирование");

                    dropdown = "Невидимый;Видимый;Редактируемый";
                    break;
            }

            // DB column indices used for the rest of the form's life: 10 is the control code, 2
            // the access letters and 7 the mask.
            control = DB.Rows.Cast<DataRow>().Select(row => row[10].ToString()).ToArray();
            toDisplay = DB.Rows.Cast<DataRow>().Select(row => row[2].ToString()).ToArray();
            mask = DB.Rows.Cast<DataRow>().Select(row => row[7].ToString()).ToArray();
            // These arrays are sized to the DB row count, while the cell arrays have a fixed
            // length of 120.
            checkBoxValues = new bool[DB.Rows.Count];
            CheckBoxEnabled = new bool[DB.Rows.Count];
            offset = new float[DB.Rows.Count];
            koef = new float[DB.Rows.Count];
            values = new string[DB.Rows.Count];
            row_visible = new bool[DB.Rows.Count];
            paramsChanged = new bool[DB.Rows.Count];

            // Cells enter edit mode as soon as they become current, so a single click opens the
            // editor that the key and mouse handlers work with.
            dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            // Column 3 stays hidden; it holds the choice lists, question texts and button captions
            // that the insert methods read by row.
            dataGridView1.Columns[3].Visible = false;

            if (Program.main.rawData) dataGridView1.Columns[4].Visible = true;
            else dataGridView1.Columns[4].Visible = false;

            if (Program.main.ZobrazitZalohu)
            {
                dataGridView1.Columns[6].Visible = true;
                dataGridView1.Columns[7].Visible = true;
            }
            else
            {
                dataGridView1.Columns[6].Visible = false;
                dataGridView1.Columns[7].Visible = false;
            }

            // Headers are centered, except those of the name and unit columns, which are set to
            // the left just below.
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            dataGridView1.Columns[0].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns[2].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridView1.Columns[6].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridView1.Columns[7].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridView1.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Only the value column is editable by default; the SW key cells are made editable one
            // by one below.
            dataGridView1.Columns[1].ReadOnly = false;
            dataGridView1.Columns[0].ReadOnly = true;
            dataGridView1.Columns[2].ReadOnly = true;
            dataGridView1.Columns[6].ReadOnly = true;
            dataGridView1.Columns[7].ReadOnly = true;

            if (Program.main.setSWkeyEN) dataGridView1.Columns[5].Visible = true;
            else dataGridView1.Columns[5].Visible = false;

            // Sorting would reorder grid rows away from the DB row order that every per-row array
            // uses, so sorting is turned off.
            foreach (DataGridViewColumn column in dataGridView1.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            for (int i = 0; i < DB.Rows.Count; i++)
            {
                // Adds columns 0 to 5 from DB_getRow; the value and raw columns start empty.
                dataGridView1.Rows.Add(DB_getRow(DB, i));

                // 'N' rows are hidden and 'V' rows are made read-only when they are first added.
                if (toDisplay[i][Program.main.user].Equals('N')) dataGridView_RowVisible(dataGridView1, i, false);
                if (toDisplay[i][Program.main.user].Equals('V')) dataGridView1.Rows[i].ReadOnly = true;

                string[] choices = dropdown.Split(';');
                if (ComboBoxCell_SWkey[i] == null)
                {
                    ComboBoxCell_SWkey[i] = new DataGridViewComboBoxCell();
                    dataGridView1[5, i] = ComboBoxCell_SWkey[i];
                    dataGridView1[5, i].ReadOnly = false;

                }
                switch (toDisplay[i][Program.main.user])
                {
                    case 'V':
                        ComboBoxCell_SWkey[i].Items.AddRange(new object[] { choices[0], choices[1] });
                        break;
                    case 'E':
                        ComboBoxCell_SWkey[i].Items.AddRange(new object[] { choices[0], choices[1], choices[2] });
                        break;
                    default:
                        ComboBoxCell_SWkey[i].Items.AddRange(new object[] { choices[0] });
                        break;
                }
                
                if (SWkeyData == null)
                {
                    switch (toDisplay[i][Program.main.SWkeyLevel])
                    {
                        case 'V':
                            dataGridView1[5, i].Value = choices[1];
                            break;
                        case 'E':
                            dataGridView1[5, i].Value = choices[2];
                            break;
                        default:
                            dataGridView1[5, i].Value = choices[0];
                            break;
                    }
                }
                else
                {
                    switch (SWkeyData[i])
                    {
                        case 'V':
                            dataGridView1[5, i].Value = choices[1];
                            break;
                        case 'E':
                            dataGridView1[5, i].Value = choices[2];
                            break;
                        default:
                            dataGridView1[5, i].Value = choices[0];
                            break;
                    }
                }

                // The wanted visibility starts from the access letter and is later also changed by
                // the status code in updateValues.
                if (toDisplay[i][Program.main.user].Equals('N'))
                    row_visible[i] = false;
                else
                    row_visible[i] = true;
                
                // An eight-character zero placeholder, so that Substring(4, 4) works when
                // resizeObjects replays it before any reading.
                values[i] = "00000000";

                if (DB.Rows[i][13].ToString().Equals(""))
                {
                    offset[i] = 0;
                }
                else
                {
                    // Parsed with the current culture's number rules, so the decimal separator in
                    // the table must match that culture.
                    offset[i] = float.Parse(DB.Rows[i][13].ToString());
                }

                // An empty cell means scale 1; only a decimal point is allowed, so a signed or
                // grouped koef such as "-0.5" throws here and stops the load.
                if (DB.Rows[i][12].ToString().Equals(""))
                    koef[i] = 1;
                else
                    koef[i] = float.Parse(DB.Rows[i][12].ToString(), System.Globalization.NumberStyles.AllowDecimalPoint);

                // Without paramsChanged_s no row is marked; with it, only rows whose character is
                // 'T' are marked.
                if (paramsChanged_s == null)
                {
                    paramsChanged[i] = false;
                }
                else
                {
                    if (paramsChanged_s[i].Equals('T'))
                    {
                        paramsChanged[i] = true;
                    }
                    else
                    {
                        paramsChanged[i] = false;
                    }
                }
            }

            // No question box is open at startup.
            for (int i = 0; i < dialogOpen.Length; i++)
            {
                dialogOpen[i] = false;
            }

            // The header back color only shows when visual styles are off for the headers.
            dataGridView1.EnableHeadersVisualStyles = false;
            dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.Aqua;
            dataGridView1.AllowUserToAddRows = false;
            ChangeFont(Properties.Settings.Default.Font);
            // Set before resizeObjects and LoadZaloha, which both rely on the grid being complete.
            InitCompleted = true;
            resizeObjects();
            update_timer.Start();
            LoadZaloha();

            
            if (dataGridView1.Columns[6].Visible && dataGridView1.Columns[7].Visible) update_gui_EN(true);
        }

        /// <summary>
        /// Fills the factory and backup columns from Program.main.zalohaReceived while the repaint
        /// timer and the main form's timeout are paused. A DB row takes part only if its column 3
        /// starts with "63"; a received string matches when its characters 2 and 3 equal those of
        /// the row, its first two characters "72" or "73" pick column 6 or 7, and the part from
        /// character 8 on is the value. For example, received "7205" followed by four more
        /// characters and "01F4" fills column 6 of the row whose column 3 is "6305" with "01F4".
        /// </summary>
        public void LoadZaloha()
        {
            update_timer.Stop();
            Program.main.Timeout_disabled();
            string value = "";
            int row = 0;
            int col = 0;

            // Every received string is tested against every matching DB row, so the work grows
            // with both counts.
            for (int i_db = 0; i_db < DB.Rows.Count; i_db++)
            {
                if(DB.Rows[i_db][3].ToString().StartsWith("63"))
                for (int i_dev = 0; i_dev < Program.main.zalohaReceived.Length; i_dev++)
                {
                    
                    if (Program.main.zalohaReceived[i_dev] != null && !Program.main.zalohaReceived[i_dev].Equals(""))
                        {
                            if (Program.main.zalohaReceived[i_dev].Substring(2, 2).Equals(DB.Rows[i_db][3].ToString().Substring(2, 2)))
                            {
                                switch (Program.main.zalohaReceived[i_dev].Substring(0, 2))
                                {
                                    case "72":
                                        col = 6;
                                        row = i_db;
                                        value = Program.main.zalohaReceived[i_dev].Substring(8);
                                        break;
                                    case "73":
                                        col = 7;
                                        row = i_db;
                                        value = Program.main.zalohaReceived[i_dev].Substring(8);
                                        break;
                                }
                                addZalohaCell(row, col, value);
                            }
                        }
                }
            }
            // The timeout and the repaint timer are restored only when the loop ends normally.
            Program.main.Timeout_enabled();
            update_timer.Start();
        }

        /// <summary>
        /// Shows a stored hex value in column 6 or 7 in the same form that column 1 uses for the
        /// row's control code, and makes the cell read-only. Any parse or index error is swallowed,
        /// which leaves the cell as it was.
        /// </summary>
        private void addZalohaCell(int row, int col, string value)
        {
            try
            {
                string[] choices;
                float display_value_f = 0;
                int display_value_i = 0;
                dataGridView1.Rows[row].Cells[col].ReadOnly = true;
                switch (control[row])
                {
                    case "E":
                        // Hex value scaled as in insertText: for example "000A" with koef 2 and
                        // offset 1 shows "21".
                        dataGridView_SetText(dataGridView1, (int.Parse(value, System.Globalization.NumberStyles.HexNumber) * koef[row] + offset[row]).ToString(), row, col);
                        break;
                    case "EG":
                        dataGridView_SetText(dataGridView1, (int.Parse(value, System.Globalization.NumberStyles.HexNumber) * koef[row] + offset[row]).ToString(), row, col);
                        break;
                    case "A":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    // The stored number selects an entry of the row's column 3 list; an index past
                    // the end shows "??? " and the number, for example "??? 5" with only three
                    // entries.
                    case "C":
                        choices = dataGridView1.Rows[row].Cells[3].Value.ToString().Split(';');
                        if (choices.Length > int.Parse(value, System.Globalization.NumberStyles.HexNumber))
                        {
                            dataGridView_SetText(dataGridView1, choices[int.Parse(value, System.Globalization.NumberStyles.HexNumber)], row, col);
                        }
                        else
                        {
                            dataGridView_SetText(dataGridView1, "??? " + int.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString(), row, col);
                        }
                        break;
                    // Uses the same nudge and precision as insertNumCell, so the texts match in
                    // Update_gui_timer_Tick. For example, koef 0.1 falls in the below 1 band: raw
                    // "007B" is 123, and (123 + 0.05) * 0.1 shows "12.3".
                    case "S":
                        
                        if (koef[row] < 0.1)
                        {
                            display_value_f = (int.Parse(value, System.Globalization.NumberStyles.HexNumber) + 0.005f) * koef[row] + offset[row];
                            dataGridView_SetText(dataGridView1, display_value_f.ToString("0.00"), row, col);
                        }
                        else if (koef[row] < 1)
                        {
                            display_value_f = (int.Parse(value, System.Globalization.NumberStyles.HexNumber) + 0.05f) * koef[row] + offset[row];
                            dataGridView_SetText(dataGridView1, display_value_f.ToString("0.0"), row, col);
                        }
                        else if (koef[row] >= 1)
                        {
                            // With koef of 1 or more the scaled value is cut to a whole number
                            // before formatting.
                            display_value_f = (int)(int.Parse(value, System.Globalization.NumberStyles.HexNumber) * koef[row] + offset[row]);
                            dataGridView_SetText(dataGridView1, display_value_f.ToString("0"), row, col);
                        }
                        break;

                    case "SG":
                        dataGridView_SetText(dataGridView1, (int.Parse(value, System.Globalization.NumberStyles.HexNumber) * koef[row] + offset[row]).ToString(), row, col);
                        break;
                    case "X":

                        // The stored value is hex, while the mask is decimal: for example stored
                        // "0006" with mask "4" gives 6 AND 4 = 4, so the box is checked.
                        int stored_value_x = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                        if (col == 6)
                        {
                            CheckBoxCell_tov_nast[row] = new DataGridViewCheckBoxCell();
                            CheckBoxCell_tov_nast[row].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            dataGridView1[col, row] = CheckBoxCell_tov_nast[row];
                            CheckBoxCell_tov_nast[row].FlatStyle = FlatStyle.Flat;

                            if ((stored_value_x & int.Parse(mask[row])) > 0)
                            {
                                CheckBoxCell_tov_nast[row].Value = true;
                            }
                            else
                            {
                                CheckBoxCell_tov_nast[row].Value = false;
                            }
                        }
                        else
                        {
                            CheckBoxCell_zaloha[row] = new DataGridViewCheckBoxCell();
                            CheckBoxCell_zaloha[row].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            dataGridView1[col, row] = CheckBoxCell_zaloha[row];
                            CheckBoxCell_zaloha[row].FlatStyle = FlatStyle.Flat;

                            if ((stored_value_x & int.Parse(mask[row])) > 0)
                            {
                                CheckBoxCell_zaloha[row].Value = true;
                            }
                            else
                            {
                                CheckBoxCell_zaloha[row].Value = false;
                            }
                        }

                        break;
                    case "XG":
                        // XG stored values are hex, as for X.
                        int stored_value_xg = int.Parse(value, System.Globalization.NumberStyles.HexNumber);

                        if (col == 6)
                        {
                            CheckBoxCell_tov_nast[row] = new DataGridViewCheckBoxCell();
                            CheckBoxCell_tov_nast[row].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            dataGridView1[col, row] = CheckBoxCell_tov_nast[row];
                            CheckBoxCell_tov_nast[row].FlatStyle = FlatStyle.Flat;

                            if ((stored_value_xg & int.Parse(mask[row])) > 0)
                            {
                                CheckBoxCell_tov_nast[row].Value = true;
                            }
                            else
                            {
                                CheckBoxCell_tov_nast[row].Value = false;
                            }
                        }
                        else
                        {
                            CheckBoxCell_zaloha[row] = new DataGridViewCheckBoxCell();
                            CheckBoxCell_zaloha[row].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            dataGridView1[col, row] = CheckBoxCell_zaloha[row];
                            CheckBoxCell_zaloha[row].FlatStyle = FlatStyle.Flat;

                            if ((stored_value_xg & int.Parse(mask[row])) > 0)
                            {
                                CheckBoxCell_zaloha[row].Value = true;
                            }
                            else
                            {
                                CheckBoxCell_zaloha[row].Value = false;
                            }
                        }

                        break;
                    // These codes show the stored text as it is, without scaling.
                    case "V":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    case "B":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    case "BZ":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    case "P":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    case "N":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    case "H":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                    case "G":
                        // G stored values are hex, as for X.
                        display_value_i = int.Parse(value, System.Globalization.NumberStyles.HexNumber);
                        // A padding of 30 keeps the drawn check box clear of the cell edges, as in
                        // insertBinaryView.
                        if (col == 6)
                        {
                            checkBoxAndImage_tov_nast[row] = new CheckBoxAndImageCell();
                            dataGridView1[col, row] = checkBoxAndImage_tov_nast[row];
                            checkBoxAndImage_tov_nast[row].Style.Padding = new Padding(30);
                            dataGridView1.Rows[row].Cells[col].ReadOnly = true;

                            if ((display_value_i & int.Parse(mask[row])) > 0)
                            {
                                checkBoxAndImage_tov_nast[row].brush = Brushes.Black;
                                checkBoxAndImage_tov_nast[row].Value = true;
                            }
                            else
                            {
                                checkBoxAndImage_tov_nast[row].brush = Brushes.LightGray;
                                checkBoxAndImage_tov_nast[row].Value = false;
                            }
                        }
                        else
                        {
                            checkBoxAndImage_zaloha[row] = new CheckBoxAndImageCell();
                            dataGridView1[col, row] = checkBoxAndImage_zaloha[row];
                            checkBoxAndImage_zaloha[row].Style.Padding = new Padding(30);
                            dataGridView1.Rows[row].Cells[col].ReadOnly = true;

                            if ((display_value_i & int.Parse(mask[row])) > 0)
                            {
                                checkBoxAndImage_zaloha[row].brush = Brushes.Black;
                                checkBoxAndImage_zaloha[row].Value = true;
                            }
                            else
                            {
                                checkBoxAndImage_zaloha[row].brush = Brushes.LightGray;
                                checkBoxAndImage_zaloha[row].Value = false;
                            }
                        }
                        break;
                    case "D":
                        dataGridView_SetText(dataGridView1, value, row, col);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns a new scaled copy that the caller owns; the source image is not changed.
        /// </summary>
        private Image resizeImage(Image imgToResize, Size size)
        {
            return new Bitmap(imgToResize, size);
        }
        /// <summary>
        /// Picks the name, unit and text columns of the current language from a DB row. Columns 1
        /// and 4 are empty strings and column 5 is left null, which the SW key setup overwrites; an
        /// unknown language leaves columns 0 to 3 null as well.
        /// </summary>
        private string[] DB_getRow(DataTable table, int row)
        {
            string[] output = new string[6];
            var items = table.Rows[row].ItemArray.ToArray();

            string[] texts = new string[items.Length];

            for (int i = 0; i < items.Length; i++)
            {
                texts[i] = items[i].ToString();
            }

            switch (Properties.Settings.Default.Language)
            {
                case "CZ":
                    output[0] = texts[8];//CZ description
                    output[1] = "";
                    output[2] = texts[9]; //CZ unit
                    output[3] = texts[11];//text
                    output[4] = "";
                    break;

                case "EN":
                    output[0] = texts[16];//EN description
                    output[1] = "";
                    output[2] = texts[17];//EN unit
                    output[3] = texts[18];//text
                    output[4] = "";
                    break;
                case "DE":
                    output[0] = texts[22];//DE description
                    output[1] = "";
                    output[2] = texts[23];//DE unit
                    output[3] = texts[24];//text
                    output[4] = "";
                    break;
                case "RJ":
                    output[0] = texts[19];//RJ description
                    output[1] = "";
                    output[2] = texts[20];//RJ unit
                    output[3] = texts[21];//text
                    output[4] = "";
                    break;
                case "PL":
                    output[0] = texts[25];//PL description
                    output[1] = "";
                    output[2] = texts[26];//PL unit
                    output[3] = texts[27];//text
                    output[4] = "";

                    break;
            }

            return output;
        }

        /// <summary>
        /// Entry point for a new reading of row i. Characters 0 to 3 hold a status code and the
        /// rest the data; the reading is stored in values and passed to the insert method for the
        /// row's control code. Readings that arrive before Form_Table_Load has finished are
        /// dropped.
        /// </summary>
        public void updateValues(string value, int i)
        {
            if (InitCompleted)
            {
                
                // A row is shown when its status is not "0000" and its access letter is not 'N',
                // or when raw mode is on and the letter is not 'N'. For example, "00000012" for an
                // 'E' user hides the row unless raw mode is on, and an 'N' row stays hidden in
                // every case.
                if (!(value.Substring(0, 4).Equals("0000") || toDisplay[i][Program.main.user].Equals('N')) || (Program.main.rawData && !toDisplay[i][Program.main.user].Equals('N')))
                {
                    row_visible[i] = true;
                }
                else
                {
                    row_visible[i] = false;
                }
                // The status becomes "FFFF", which matches none of the status cases, so the insert
                // methods use their default black style.
                if (Program.main.com_protocol == COM_PROTOCOL_OFF)
                {
                    value = "FFFF" + value.Substring(4, value.Length - 4);
                }
                // Stored before dispatch so resizeObjects can replay exactly what was shown.
                values[i] = value;
                switch (control[i])
                {
                    case "E":
                        insertText(i, value);
                        break;
                    case "EG":
                        insertText(i, value);
                        break;
                    case "A":
                        insertASCII(i, value);
                        break;
                    case "C":
                        insertComboBox(i, value, true);
                        break;
                    case "S":
                        insertNumCell(i, value);
                        break;
                    case "SG":
                        insertProgressbar(i, value);
                        break;
                    case "X":
                        insertCheckBox(i, value);
                        break;
                    case "XG":
                        insertCheckBox(i, value);
                        break;
                    case "V":
                        insertLabelCell(i, value);
                        break;
                    case "B":
                        insertButton(i, value);
                        break;
                    case "BZ":
                        insertButton(i, value);
                        break;
                    case "P":
                        insertText(i, value);
                        break;
                    case "N":
                        insertText(i, value);
                        break;
                    case "H":
                        insertText(i, value);
                        break;
                    case "G":
                        insertBinaryView(i, value);
                        break;
                    case "D":
                        insertDialog(i, value);
                        break;
                }
                // Runs after the insert method so the changed-parameter color overrides the status
                // color it set.
                if (paramsChanged[i]) dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.DodgerBlue;
            }
        }

        /// <summary>
        /// Rebuilds every row's column 1 cell from its stored reading, using the same dispatch as
        /// updateValues. It does nothing before load finishes or within 100 ms of the last run. An
        /// exception from any row ends the pass for all rows after it.
        /// </summary>
        public void resizeObjects()
        {
            try
            {
                if (control != null && resizeEN && InitCompleted)
                {
                    resizeEN = false;
                    resizeEN_timer.Start();
                    // Runs over the grid row count, which must match the per-row arrays and not
                    // exceed the 120-entry cell arrays.
                    for (int i = 0; i < dataGridView1.RowCount; i++)
                    {
                        switch (control[i])
                        {
                            case "E":
                                insertText(i, values[i]);
                                break;
                            case "EG":
                                insertText(i, values[i]);
                                break;
                            case "A":
                                insertASCII(i, values[i]);
                                break;
                            case "C":
                                insertComboBox(i, values[i], true);
                                break;
                            case "S":
                                insertNumCell(i, values[i]);
                                break;
                            case "SG":
                                insertProgressbar(i, values[i]);
                                break;
                            case "X":
                                insertCheckBox(i, values[i]);
                                break;
                            case "XG":
                                insertCheckBox(i, values[i]);
                                break;
                            case "V":
                                insertLabelCell(i, values[i]);
                                break;
                            case "B":
                                insertButton(i, values[i]);
                                break;
                            case "BZ":
                                insertButton(i, values[i]);
                                break;
                            case "P":
                                insertText(i, values[i]);
                                break;
                            case "N":
                                insertText(i, values[i]);
                                break;
                            case "H":
                                insertText(i, values[i]);
                                break;
                            case "G":
                                insertBinaryView(i, values[i]);
                                break;
                            case "D":
                                insertDialog(i, values[i]);
                                break;
                        }
                        if (paramsChanged[i]) dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.DodgerBlue;
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Characters 4 to 7 of the reading are a dialog code from "0001" to "0004". For such a
        /// code a Yes/No question is shown, using the matching part of the row's column 3 text
        /// split at ";\r\n" with its first two characters dropped; Yes writes the code back to the
        /// row's address and No writes "0000". The box is queued with BeginInvoke, so the caller
        /// returns before it opens.
        /// </summary>
        private void insertDialog(int i, string data)
        {
            string dialogCode = data.Substring(4, 4);
            // The row's address from DB column 5: characters 0 and 1 are the SID and 2 and 3 the
            // index, as in every write in this form.
            string SID = DB.Rows[i][5].ToString().Substring(0, 2);
            string index = DB.Rows[i][5].ToString().Substring(2, 2);
            DialogResult dialogResult;
            // After a box has closed, the next call only counts down and shows nothing.
            if (dialogDelay > 0)
            {
                dialogDelay--;
            }
            else
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    switch (dialogCode)
                    {
                        case "0001":
                            {
                                // The code parses to 1 to 4, its slot in dialogOpen; a box already
                                // open for the code makes this call return without another box.
                                if (dialogOpen[int.Parse(dialogCode)])
                                {
                                    return;
                                }
                                else
                                {
                                    dialogOpen[int.Parse(dialogCode)] = true;
                                    // The main timeout stays off while the box waits for an answer
                                    // and is turned back on after it closes.
                                    Program.main.Timeout_disabled();
                                    // Code "0001" uses part 0 of the text, "0002" part 1, and so
                                    // on, so the column 3 text needs at least as many parts as the
                                    // highest code used.
                                    dialogResult = MessageBox.Show(Program.main, dataGridView1.Rows[i].Cells[3].Value.ToString().Split(new string[] { ";\r\n" }, StringSplitOptions.None)[0].Substring(2), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                    if (dialogResult == DialogResult.Yes)
                                    {
                                        Program.main.SendData_write(SID, index, dialogCode, true);
                                    }
                                    else
                                    {
                                        Program.main.SendData_write(SID, index, "0000", true);
                                    }
                                }
                            }
                            break;
                        case "0002":
                            {
                                if (dialogOpen[int.Parse(dialogCode)])
                                {
                                    return;
                                }
                                else
                                {
                                    dialogOpen[int.Parse(dialogCode)] = true;
                                    Program.main.Timeout_disabled();
                                    dialogResult = MessageBox.Show(Program.main, dataGridView1.Rows[i].Cells[3].Value.ToString().Split(new string[] { ";\r\n" }, StringSplitOptions.None)[1].Substring(2), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                    if (dialogResult == DialogResult.Yes)
                                    {
                                        Program.main.SendData_write(SID, index, dialogCode, true);
                                    }
                                    else
                                    {
                                        Program.main.SendData_write(SID, index, "0000", true);
                                    }
                                }
                            }
                            break;
                        case "0003":
                            {
                                if (dialogOpen[int.Parse(dialogCode)])
                                {
                                    return;
                                }
                                else
                                {
                                    dialogOpen[int.Parse(dialogCode)] = true;
                                    Program.main.Timeout_disabled();
                                    dialogResult = MessageBox.Show(Program.main, dataGridView1.Rows[i].Cells[3].Value.ToString().Split(new string[] { ";\r\n" }, StringSplitOptions.None)[2].Substring(2), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                    if (dialogResult == DialogResult.Yes)
                                    {
                                        Program.main.SendData_write(SID, index, dialogCode, true);
                                    }
                                    else
                                    {
                                        Program.main.SendData_write(SID, index, "0000", true);
                                    }
                                }
                            }
                            break;
                        case "0004":
                            {
                                if (dialogOpen[int.Parse(dialogCode)])
                                {
                                    return;
                                }
                                else
                                {
                                    dialogOpen[int.Parse(dialogCode)] = true;
                                    Program.main.Timeout_disabled();
                                    dialogResult = MessageBox.Show(Program.main, dataGridView1.Rows[i].Cells[3].Value.ToString().Split(new string[] { ";\r\n" }, StringSplitOptions.None)[3].Substring(2), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                    if (dialogResult == DialogResult.Yes)
                                    {
                                        Program.main.SendData_write(SID, index, dialogCode, true);
                                    }
                                    else
                                    {
                                        Program.main.SendData_write(SID, index, "0000", true);
                                    }
                                }

                            }
                            break;
                        // Any other code, such as "0000", shows nothing and leaves the delay, the
                        // open flags and the timeout unchanged.
                        default:
                            return;
                    }
                    // The counter goes up before the flag clears, so the next reading for this row
                    // is skipped even if it still carries the same code.
                    dialogDelay++;
                    dialogOpen[int.Parse(dialogCode)] = false;
                    Program.main.Timeout_enabled();

                }));
        }

        /// <summary>
        /// Shows the text from character 4 onwards as it is. The status code sets the color: "0001"
        /// red, "0002" gray and read-only, "0003" purple, anything else black. Only 'E' users get
        /// the cell made editable; errors such as a reading shorter than four characters are
        /// swallowed.
        /// </summary>
        private void insertASCII(int i, string data)
        {
            try
            {
                dataGridView_SetText(dataGridView1, data.Substring(4, data.Length - 4), i, 1);

                switch (data.Substring(0, 4))
                {
                    case "0001":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Red;
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        break;
                    case "0002":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Gray;
                        dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                        break;
                    case "0003":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Purple;
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        break;
                    default:
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Black;
                        break;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows characters 4 to 7 as a hex number scaled by koef and offset: for example
        /// "0000012C" with koef 0.5 and offset 10 gives 300 * 0.5 + 10 = 160. Status colors and
        /// editability follow the same rules as insertASCII, and a reading too short to parse
        /// leaves the cell unchanged.
        /// </summary>
        private void insertText(int i, string data)
        {
            try
            {
                dataGridView_SetText(dataGridView1, (int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) * koef[i] + offset[i]).ToString(), i, 1);

                switch (data.Substring(0, 4))
                {
                    case "0001":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Red;
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        break;
                    case "0002":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Gray;
                        dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                        break;
                    case "0003":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Purple;
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        break;
                    default:
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Black;
                        break;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Expects two-character fields: 0-1 status color, 2-3 brush ("02" indian red, "01" yellow,
        /// otherwise white), 4-5 hex value and, for 'E' users, 6-9 a hex label value. For example
        /// "00010A0064" shows 10 on yellow with label 100 when koef is 1 and offset 0.
        /// </summary>
        private void insertLabelCell(int i, string data)
        {
            if (LabelCell[i] == null)
            {
                LabelCell[i] = new TextAndLabelCell();
                dataGridView1[1, i] = LabelCell[i];
                LabelCell[i].ReadOnly = true;
                dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                dataGridView1.Rows[i].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            }
            try
            {
                // Status color and brush are set before the value parse, so a reading that fails
                // later keeps the colors set here.
                switch (data.Substring(2, 2))
                {
                    case "02":
                        LabelCell[i].brush = Brushes.IndianRed;
                        break;
                    case "01":
                        LabelCell[i].brush = Brushes.Yellow;
                        break;
                    default:
                        LabelCell[i].brush = Brushes.White;
                        break;
                }
                switch (data.Substring(0, 2))
                {
                    case "01":
                        LabelCell[i].Style.ForeColor = System.Drawing.Color.Red;
                        break;
                    case "02":
                        LabelCell[i].Style.ForeColor = System.Drawing.Color.Gray;
                        break;
                    case "03":
                        LabelCell[i].Style.ForeColor = System.Drawing.Color.Purple;
                        break;
                    default:
                        LabelCell[i].Style.ForeColor = System.Drawing.Color.Black;
                        break;
                }
                // The same color is set on the grid cell again, as the grid returns it for the row
                // and column.
                switch (data.Substring(0, 2))
                {
                    case "01":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Red;
                        break;
                    case "02":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Gray;
                        break;
                    case "03":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Purple;
                        break;
                    default:
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Black;
                        break;
                }
                // Only two hex digits are used for the value shown in this cell.
                LabelCell[i].Value = int.Parse(data.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) * koef[i] + offset[i];

                // An eight-character reading such as the "00000000" placeholder is too short for
                // this field for 'E' users, which sends control to the catch below.
                if (toDisplay[i][Program.main.user].Equals('E'))
                    LabelCell[i].labelText = (int.Parse(data.Substring(6, 4), System.Globalization.NumberStyles.HexNumber) * koef[i] + offset[i]).ToString();
                else
                    LabelCell[i].labelText = "";
            }
            catch
            {
                // Falls back to parsing the whole reading as one hex number with a white brush:
                // "00000000" shows 0.
                try
                {
                    LabelCell[i].brush = Brushes.White;
                    LabelCell[i].Value = int.Parse(data, System.Globalization.NumberStyles.HexNumber);

                    if (toDisplay[i][Program.main.user].Equals('E'))
                        LabelCell[i].labelText = int.Parse(data, System.Globalization.NumberStyles.HexNumber).ToString();
                    else
                        LabelCell[i].labelText = "";
                }
                catch
                {

                }
            }

        }

        /// <summary>
        /// Makes the row's number cell on first use and then sets its value from characters 4 to 7.
        /// The status color applies only when the reading is longer than four characters, using the
        /// same codes as insertASCII.
        /// </summary>
        private void insertNumCell(int i, string data)
        {
            if (NumCell[i] == null)
            {
                NumCell[i] = new NumericUpDownCell();
                // Both checks run in turn, so a koef below 0.1 overwrites the one-decimal setting
                // with two decimals.
                if (koef[i] < 1)
                {
                    NumCell[i].Style.Format = "F1";
                    NumCell[i].decimalPlaces = 1;
                    // The decimal bits give 1 with scale 1, a step of 0.1; the value 131072 below
                    // sets scale 2, a step of 0.01.
                    NumCell[i].increment = new decimal(new int[] { 1, 0, 0, 65536 });
                }
                if (koef[i] < 0.1)
                {
                    NumCell[i].Style.Format = "F2";
                    NumCell[i].decimalPlaces = 2;
                    NumCell[i].increment = new decimal(new int[] { 1, 0, 0, 131072 });
                }
                dataGridView1[1, i] = NumCell[i];
                // Cells of rows without 'E' access are made read-only once, when the cell is made.
                if (!toDisplay[i][Program.main.user].Equals('E')) NumCell[i].ReadOnly = true;
                dataGridView1[1, i].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            if (data.Length > 4)
            {
                switch (data.Substring(0, 4))
                {
                    case "0001":
                        NumCell[i].Style.ForeColor = System.Drawing.Color.Red;
                        if (toDisplay[i][Program.main.user].Equals('E')) NumCell[i].ReadOnly = false;
                        break;
                    case "0002":
                        NumCell[i].Style.ForeColor = System.Drawing.Color.Gray;
                        NumCell[i].ReadOnly = true;
                        break;

                    case "0003":
                        NumCell[i].Style.ForeColor = System.Drawing.Color.Purple;
                        if (toDisplay[i][Program.main.user].Equals('E')) NumCell[i].ReadOnly = false;
                        break;
                    default:
                        if (toDisplay[i][Program.main.user].Equals('E')) NumCell[i].ReadOnly = false;
                        NumCell[i].Style.ForeColor = System.Drawing.Color.Black;
                        break;
                }
            }

            try
            {
                // A small nudge is added to the raw value before scaling: for example with koef
                // 0.01, raw "04D2" is 1234, and (1234 + 0.005) * 0.01 shows "12.34" with two
                // decimals.
                if (koef[i] < 0.1)
                {
                    NumCell[i].Value = (int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) + 0.005f) * koef[i] + offset[i];
                    return;
                }
                if (koef[i] < 1)
                {
                    NumCell[i].Value = (int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) + 0.05f) * koef[i] + offset[i];
                    return;
                }
                if (koef[i] >= 1)
                {
                    // With koef of 1 or more the value is cut to a whole number.
                    NumCell[i].Value = (int)(int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) * koef[i] + offset[i]);
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the row's column 3 text as the caption and enables the button only when the whole
        /// reading equals "FFFF"; any other reading greys it out, and a click then sends nothing.
        /// </summary>
        private void insertButton(int i, string data)
        {
            if (ButtonCell[i] == null)
            {
                ButtonCell[i] = new DataGridViewDisableButtonCell();
                dataGridView1[1, i] = ButtonCell[i];
                ButtonCell[i].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                ButtonCell[i].Style.BackColor = System.Drawing.Color.WhiteSmoke;
            }
            dataGridView1[1, i].Value = dataGridView1.Rows[i].Cells[3].Value.ToString();
            if (data.Equals("FFFF"))
            {
                ((DataGridViewDisableButtonCell)ButtonCell[i]).Enabled = true;
                ButtonCell[i].Style.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                ((DataGridViewDisableButtonCell)ButtonCell[i]).Enabled = false;
                ButtonCell[i].Style.ForeColor = System.Drawing.Color.Gray;
            }
        }

        /// <summary>
        /// Shows an "SG" row's value as text with a bar image beside it. The value is computed as
        /// in insertNumCell and shown with one decimal; status colors follow insertASCII. Any
        /// error, including a bad reading, is swallowed.
        /// </summary>
        private void insertProgressbar(int i, string data)
        {
            try
            {
                if (ProgressBarCell[i] == null)
                {
                    ProgressBarCell[i] = new TextAndImageCell();
                    dataGridView1[1, i] = ProgressBarCell[i];
                    dataGridView1[1, i].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
                switch (data.Substring(0, 4))
                {
                    case "0001":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Red;
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        break;
                    case "0002":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Gray;
                        dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                        break;
                    case "0003":
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Purple;
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        break;
                    default:
                        if (toDisplay[i][Program.main.user].Equals('E')) dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        dataGridView1.Rows[i].Cells[1].Style.ForeColor = System.Drawing.Color.Black;
                        break;
                }

                float value = 0;
                if (koef[i] < 0.1)
                {
                    value = (int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) + 0.005f) * koef[i] + offset[i];
                }
                else if (koef[i] < 1)
                {
                    value = (int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) + 0.05f) * koef[i] + offset[i];
                }
                if (koef[i] >= 1)
                {
                    value = (int)(int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber) * koef[i] + offset[i]);
                }

                // Half the cell's width, cut to a whole number, is the bar length for 100 units
                // above the offset. For example, a 200 px cell gives 100 px, so 1 px per unit, and
                // a value of 45 with offset 0 draws a 45 px bar; values over 100 draw past that
                // length.
                float max_width = dataGridView1.GetCellDisplayRectangle(1, i, true).Size.Width / 2;
                float max_value = 100;
                float koef_c = max_width / max_value;

                int bar_value = (int)(koef_c * (value - offset[i]));
                // A zero length is raised to 1 px, since a bitmap cannot have zero width; a value
                // below the offset gives a negative length, the bitmap call throws and the catch
                // leaves the old image.
                if (bar_value == 0) bar_value++;

                // Each read of the resource makes a new copy, freed once the bar is drawn from it.
                using (Image progress_bar = Properties.Resources.progress_bar)
                    ((TextAndImageCell)dataGridView1.Rows[i].Cells[1]).Image = resizeImage(progress_bar,
                            new Size(Convert.ToInt32(bar_value),
                            Properties.Settings.Default.Font + 8));
                // The value text is set after the image, in one-decimal format, whatever precision
                // band applied.
                dataGridView1.Rows[i].Cells[1].Value = value.ToString("F1");
            }
            catch
            {

            }
        }

        /// <summary>
        /// Status "0002" makes the box read-only and unclickable; any other status lets only 'E'
        /// users toggle it. While writeEN is set, the box is checked when character 4 of the
        /// reading is '1'.
        /// </summary>
        private void insertCheckBox(int i, string data)
        {
            if (CheckBoxCell[i] == null)
            {
                CheckBoxCell[i] = new DataGridViewCheckBoxCell();
                CheckBoxCell[i].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGridView1[1, i] = CheckBoxCell[i];
                CheckBoxCell[i].FlatStyle = FlatStyle.Flat;
            }

            switch (data.Substring(0, 4))
            {
                case "0002":
                    dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                    CheckBoxCell[i].Style.ForeColor = System.Drawing.Color.DarkGray;
                    CheckBoxEnabled[i] = false;
                    break;
                default:
                    if (toDisplay[i][Program.main.user].Equals('E'))
                    {
                        dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        CheckBoxCell[i].Style.ForeColor = System.Drawing.Color.Black;
                        CheckBoxEnabled[i] = true;
                    }
                    else
                    {
                        dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                        CheckBoxCell[i].Style.ForeColor = System.Drawing.Color.Black;
                        CheckBoxEnabled[i] = false;
                    }

                    break;
            }
            // While writeEN is false the shown state is kept, so a toggle not yet sent survives
            // readings for 100 ms after the last user action.
            if (writeEN)
            {
                if (data.Substring(4, 1).Equals("1"))
                {
                    CheckBoxCell[i].Value = true;

                }
                else
                {
                    CheckBoxCell[i].Value = false;
                }
            }
        }

        /// <summary>
        /// The list comes from the row's column 3 text split at ';', and characters 4 to 7 are the
        /// hex index of the selected entry. While writeEN is false only the color and editability
        /// change.
        /// </summary>
        private void insertComboBox(int i, string data, bool readOnly)
        {
            string[] choices = dataGridView1.Rows[i].Cells[3].Value.ToString().Split(';');
            if (ComboBoxCell[i] == null)
            {
                ComboBoxCell[i] = new DataGridViewComboBoxCell();
                ComboBoxCell[i].Items.AddRange(choices);
                dataGridView1[1, i] = ComboBoxCell[i];
                // Nothing draws the drop-down button, so the cell looks like text until it is
                // edited.
                ComboBoxCell[i].DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                ComboBoxCell[i].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            switch (data.Substring(0, 4))
            {
                case "0001":
                    ComboBoxCell[i].Style.ForeColor = System.Drawing.Color.Red;
                    if (toDisplay[i][Program.main.user].Equals('E')) ComboBoxCell[i].ReadOnly = false;
                    break;
                case "0002":
                    ComboBoxCell[i].Style.ForeColor = System.Drawing.Color.Gray;
                    ComboBoxCell[i].ReadOnly = true;
                    break;
                case "0003":
                    ComboBoxCell[i].Style.ForeColor = System.Drawing.Color.Purple;
                    if (toDisplay[i][Program.main.user].Equals('E')) ComboBoxCell[i].ReadOnly = false;
                    break;
                default:
                    ComboBoxCell[i].Style.ForeColor = System.Drawing.Color.Black;
                    if (toDisplay[i][Program.main.user].Equals('E')) ComboBoxCell[i].ReadOnly = false;
                    break;

            }
            if (writeEN)
            {
                int index = int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber);
                try
                {
                    // A list that grew past the real choices, for example through an added "???"
                    // entry, is reset to the choices alone.
                    if (ComboBoxCell[i].Items.Count > choices.Length)
                    {
                        ComboBoxCell[i].Items.Clear();
                        ComboBoxCell[i].Items.AddRange(choices);
                    }
                    // For example, with "Off;On" an index of 1 shows "On".
                    if (0 <= index && index < ComboBoxCell[i].Items.Count)
                    {
                        dataGridView1[1, i].Value = choices[int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber)];
                    }
                    else
                    {
                        // An index outside the list adds one "???  n" entry, for example "???  5",
                        // unless the list already holds one extra entry; a different unknown index
                        // after that is set without a matching entry, and dataGridView1_DataError
                        // then adds it to the list.
                        if (ComboBoxCell[i].Items.Count != choices.Length + 1) ComboBoxCell[i].Items.Add("???  " + int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber).ToString());
                        dataGridView1[1, i].Value = "???  " + int.Parse(data.Substring(4, 4), System.Globalization.NumberStyles.HexNumber).ToString();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same flow as insertCheckBox for "G" rows, but every status other than "0002" makes the
        /// cell editable for any user. The brush is black when character 4 is '1' and light gray
        /// otherwise.
        /// </summary>
        private void insertBinaryView(int i, string data)
        {

            if (checkBoxAndImage[i] == null)
            {
                checkBoxAndImage[i] = new CheckBoxAndImageCell();
                dataGridView1[1, i] = checkBoxAndImage[i];
                checkBoxAndImage[i].Style.Padding = new Padding(30);
                dataGridView1.Rows[i].Cells[1].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            }

            switch (data.Substring(0, 4))
            {
                case "0002":
                    dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                    checkBoxAndImage[i].FlatStyle = FlatStyle.Flat;
                    checkBoxAndImage[i].Style.ForeColor = System.Drawing.Color.DarkGray;
                    CheckBoxEnabled[i] = false;
                    break;
                default:
                    dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                    checkBoxAndImage[i].FlatStyle = FlatStyle.Standard;
                    checkBoxAndImage[i].Style.ForeColor = System.Drawing.Color.Black;
                    CheckBoxEnabled[i] = true;
                    break;
            }

            if (!writeEN) return;
            if (data.Substring(4, 1).Equals("1"))
            {
                checkBoxAndImage[i].brush = Brushes.Black;
                checkBoxAndImage[i].Value = true;
            }
            else
            {
                checkBoxAndImage[i].brush = Brushes.LightGray;
                checkBoxAndImage[i].Value = false;
            }
        }

        /// <summary>
        /// Writes a cell value on the UI thread: from another thread it calls itself back through
        /// Invoke and waits for it to finish. Errors such as a bad row index are swallowed.
        /// </summary>
        private delegate void SetDataGridViewCallback(DataGridView dgv, string text, int row, int column);
        private void dataGridView_SetText(DataGridView dgv, string text, int row, int column)
        {
            try
            {
                if (dgv.InvokeRequired)
                {
                    SetDataGridViewCallback callback = new SetDataGridViewCallback(dataGridView_SetText);
                    Invoke(callback, new object[] { dgv, text, row, column });
                }
                else
                {
                    dgv.Rows[row].Cells[column].Value = text;

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets a row's visibility on the UI thread in the same way as dataGridView_SetText,
        /// swallowing errors.
        /// </summary>
        private delegate void DataGridViewRowVisibleCallback(DataGridView dgv, int row, bool state);
        private void dataGridView_RowVisible(DataGridView dgv, int row, bool state)
        {
            try
            {
                if (dgv.InvokeRequired)
                {
                    DataGridViewRowVisibleCallback callback = new DataGridViewRowVisibleCallback(dataGridView_RowVisible);
                    Invoke(callback, new object[] { dgv, row, state });
                }
                else
                {
                    dgv.Rows[row].Visible = state;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets row fonts in pixels and row heights to size + 10. "P" and "N" rows are headings or
        /// dividers: a bold, lavender, full-height row when DB column 8 contains "= ", otherwise a
        /// black 3 px line. Their stored reading is cleared, so resizeObjects passes an empty
        /// string to insertText, whose try leaves the cell alone.
        /// </summary>
        public void ChangeFont(int size)
        {
            int i = 0;

            // i counts every grid row, including those skipped for an empty name, so it stays
            // equal to the DB row index.
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (row.Cells[0].Value != null)
                {
                    if (control[i].Equals("P") || control[i].Equals("N"))
                    {
                        if (DB.Rows[i][8].ToString().Contains("= "))
                        {
                            row.DefaultCellStyle.Font = new Font("Arial", size, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel);
                            values[i] = "";
                            row.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 195, 195, 227);
                            row.Height = size + 10;
                        }
                        else
                        {
                            row.Height = 3;
                            row.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 0, 0, 0);
                            values[i] = "";
                        }
                    }
                    else
                    {
                        row.DefaultCellStyle.Font = new Font("Arial", size, GraphicsUnit.Pixel);
                        row.Height = size + 10;

                    }
                }
                i++;
            }
            // The header font size uses the default unit, points, while the row fonts use pixels.
            dataGridView1.ColumnHeadersDefaultCellStyle.Font = new Font("Arial", size);
            // .NET sizes the AutoSize header row to its font and only keeps this height; Mono
            // keeps the first height, too low for a bigger font's captions.
            dataGridView1.ColumnHeadersHeight = dataGridView1.ColumnHeadersDefaultCellStyle.Font.Height + 10;
            // Rebuilds the cells for the new size; within 100 ms of an earlier rebuild this does
            // nothing.
            resizeObjects();
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // Clears every selection as soon as it appears, so no cell is shown highlighted.
            dataGridView1.ClearSelection();

        }

        private void Form_Table_Click(object sender, EventArgs e)
        {
            // A click on the form or on the grid below brings the form to the front.
            this.BringToFront();
        }

        private void dataGridView1_Click(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        /// <summary>
        /// On minimize the main form's container and tab control are sent to the back. Unless
        /// bringLock was set, the form is brought to the front 100 ms later by bring_timer; a set
        /// bringLock skips that only once.
        /// </summary>
        private void Form_Table_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                Program.main.panel_Container.SendToBack();
                Program.main.tabControl_Containter.SendToBack();
            }
            if (bringLock)
            {
                bringLock = false;
            }
            else bring_timer.Start();
        }

        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Only errors whose message contains "value is not valid" are handled. The cell value
            // is added to the combo cell's item list and the exception is suppressed.
            if (e.Exception.Message.Contains("value is not valid"))
            {
                // The value that was set on the cell; for a combo cell it is added to the item
                // list so the value becomes valid, for example a "???  7" set by insertComboBox.
                Object enteredValue = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;

                if (!((DataGridViewComboBoxCell)dataGridView1[e.ColumnIndex, e.RowIndex]).Items.Contains(enteredValue))
                {
                    ((DataGridViewComboBoxCell)dataGridView1[e.ColumnIndex, e.RowIndex]).Items.Add(enteredValue);
                    e.ThrowException = false;
                }
            }
        }

        /// <summary>
        /// Keeps the editor open only for rows where the current user has 'E' access; for any other
        /// row, or on any error, editing ends at once. Handlers are removed before being added
        /// because editing controls are reused between cells, which keeps one subscription per
        /// control.
        /// </summary>
        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                if (toDisplay[dataGridView1.CurrentCell.RowIndex][Program.main.user].Equals('E'))
                {
                    if (e.Control is DataGridViewTextBoxEditingControl)
                    {
                        // Enter in a text editor goes to dataGridView1_PreviewKeyDown, which
                        // writes the value.
                        DataGridViewTextBoxEditingControl tb = e.Control as DataGridViewTextBoxEditingControl;

                        tb.PreviewKeyDown -= dataGridView1_PreviewKeyDown;
                        tb.PreviewKeyDown += dataGridView1_PreviewKeyDown;
                    }
                    if (e.Control is DataGridViewComboBoxEditingControl)
                    {
                        if (toDisplay[dataGridView1.CurrentCell.RowIndex][Program.main.user].Equals('E'))
                        {
                            // Enter in a combo editor goes to comboBox_PreviewKeyDown, which
                            // writes the selected index.
                            ComboBox cb = e.Control as ComboBox;
                            cb.PreviewKeyDown -= comboBox_PreviewKeyDown;
                            cb.PreviewKeyDown += comboBox_PreviewKeyDown;
                        }
                        else
                        {
                            dataGridView1.CurrentCell = dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[0];
                        }
                    }
                    if (e.Control is NumericUpDownEditingControl)
                    {
                        // Number editors record themselves on Leave for DataGridView1_KeyUp and
                        // have commas turned into points as their value changes.
                        NumericUpDown nud = e.Control as NumericUpDown;
                        nud.Leave -= NumericUpDown_Leave;
                        nud.Leave += NumericUpDown_Leave;
                        nud.ValueChanged -= Nud_ValueChanged;
                        nud.ValueChanged += Nud_ValueChanged;
                        // KeyUp is added each time a number editor opens and removes itself when
                        // it fires; each is removed first so that it is added only once.
                        dataGridView1.KeyUp -= DataGridView1_KeyUp;
                        dataGridView1.KeyUp += DataGridView1_KeyUp;
                        dataGridView1.CellEndEdit -= dataGridView1_CellEndEdit;
                        dataGridView1.CellEndEdit += dataGridView1_CellEndEdit;

                        // Puts the caret after the value's text with nothing selected.
                        nud.Select(nud.Value.ToString().Length, 0);                        
                    }
                }
                else dataGridView1.EndEdit();
            }
            catch (Exception)
            {
                dataGridView1.EndEdit();
            }
        }

        private void Nud_ValueChanged(object sender, EventArgs e)
        {
            // Turns the editor's comma separators into points in the shown text.
            NumericUpDown nud = sender as NumericUpDown;
            nud.Text = nud.Text.Replace(',', '.');
        }


        /// <summary>
        /// Writes the edited column 1 text of the row in CurRow when Enter is pressed; rows with an
        /// empty DB column 5 have no address and send nothing. Any error, such as text that is not
        /// a number, is swallowed.
        /// </summary>
        private void dataGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                if ((e.KeyData == Keys.Enter || e.KeyData == Keys.Return) && CurCol == 1)
                {
                    // Ending the edit first commits the typed text into the cell, so the value
                    // read below is what was typed.
                    dataGridView1.EndEdit();
                    if (DB.Rows[CurRow][5].ToString().Equals(""))
                        return;                    
                    string SID = DB.Rows[CurRow][5].ToString().Substring(0, 2);
                    string index = DB.Rows[CurRow][5].ToString().Substring(2, 2);
                    // A null cell value is treated as a single space.
                    string value = " ";
                    if (dataGridView1.Rows[CurRow].Cells[1].Value != null)
                    {
                        value = dataGridView1.Rows[CurRow].Cells[1].Value.ToString();
                    }
                    // SID "66" is a text write. The cell text is padded with spaces or cut to 10
                    // chars, then passed through repairString; for example "Pump" becomes "Pump
                    // ". Any other SID has its text turned back into the raw value, the number
                    // less offset over koef, rounded, as insertText shows raw × koef + offset, and
                    // sent as four hex digits, so "300" with koef 1 becomes "012C". Text that is
                    // not a number throws, and nothing is sent.
                    if (SID.Equals("66"))
                    {
                        string label_text = "";
                        int length = 10;

                        for (int i = 0; i < length; i++)
                        {
                            if (i < value.Length)
                            {
                                label_text += value[i];
                            }
                            else
                            {
                                label_text += " ";
                            }
                        }
                        Program.main.SendData_write(SID, index, repairString(label_text), true);
                    }
                    else
                        Program.main.SendData_write(SID, index, ((int)Math.Round((float.Parse(value) - offset[CurRow]) / koef[CurRow], MidpointRounding.AwayFromZero)).ToString("X4"), true);
                    // Moving the current cell to column 0 closes the value editor once the write
                    // has been queued.
                    dataGridView1.EndEdit();
                    dataGridView1.CurrentCell = dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[0];
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Turns each character outside codes 32 to 127 into an ASCII letter for Czech accented
        /// letters, or into "?" for anything else; characters in that range, code 127 included, are
        /// kept. For example "Čerpadlo ř" becomes "Cerpadlo r", and "°" becomes "?".
        /// </summary>
        private string repairString(string input)
        {
            string output = "";
            int code;
            char ch;
            for (int i = 0; i < input.Length; i++)
            {
                ch = input[i];
                code = ((int)ch);
                if (code < 32 || code > 127)
                {
                    switch (ch)
                    {
                        case 'ě':
                            output += "e";
                            break;
                        case 'é':
                            output += "e";
                            break;
                        case 'á':
                            output += "a";
                            break;
                        case 'š':
                            output += "s";
                            break;
                        case 'č':
                            output += "c";
                            break;
                        case 'ř':
                            output += "r";
                            break;
                        case 'ž':
                            output += "z";
                            break;
                        case 'ý':
                            output += "y";
                            break;
                        case 'í':
                            output += "i";
                            break;
                        case 'ú':
                            output += "u";
                            break;
                        case 'ů':
                            output += "u";
                            break;
                        case 'ť':
                            output += "t";
                            break;
                        case 'ó':
                            output += "o";
                            break;
                        case 'ď':
                            output += "d";
                            break;
                        case 'ň':
                            output += "n";
                            break;
                        case 'Ě':
                            output += "E";
                            break;
                        case 'Š':
                            output += "S";
                            break;
                        case 'Č':
                            output += "C";
                            break;
                        case 'Ř':
                            output += "R";
                            break;
                        case 'Ž':
                            output += "Z";
                            break;
                        case 'Ý':
                            output += "Y";
                            break;
                        case 'Á':
                            output += "A";
                            break;
                        case 'Í':
                            output += "I";
                            break;
                        case 'É':
                            output += "E";
                            break;
                        case 'Ů':
                            output += "U";
                            break;
                        case 'Ú':
                            output += "U";
                            break;
                        case 'Ť':
                            output += "T";
                            break;
                        case 'Ó':
                            output += "O";
                            break;
                        case 'Ď':
                            output += "D";
                            break;
                        case 'Ň':
                            output += "N";
                            break;
                        default:
                            output += "?";
                            break;
                    }
                }
                else
                {
                    output += ch.ToString();
                }
            }
            return output;
        }

        /// <summary>
        /// Enter in column 1 of an "X", "XG" or "G" row that the user may edit sends the combined
        /// mask value for the row's address, built by useMask from the last saved check states.
        /// writeEN is cleared first so the next readings do not undo the shown boxes.
        /// </summary>
        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyData == Keys.Enter || e.KeyData == Keys.Return) && CurCol == 1)
            {
                try
                {
                    int i = CurRow, j = CurCol;
                    string SID = "", index = "", data = "";
                    // The access check uses the grid's current cell row, while the switch below
                    // uses CurRow.
                    if (j == 1 && toDisplay[dataGridView1.CurrentCell.RowIndex][Program.main.user].Equals('E'))
                    {
                        switch (control[i])
                        {
                            case "X":
                                writeEN = false;
                                writeDataEN_timer.Start();
                                SID = DB.Rows[CurRow][5].ToString().Substring(0, 2);
                                index = DB.Rows[CurRow][5].ToString().Substring(2, 2);
                                // The full DB column 5 address is passed, so every row sharing
                                // this address adds its flag to the value sent.
                                data = useMask(DB.Rows[CurRow][5].ToString());
                                Program.main.SendData_write(SID, index, data, true);
                                break;

                            case "XG":
                                writeEN = false;
                                writeDataEN_timer.Start();
                                SID = DB.Rows[CurRow][5].ToString().Substring(0, 2);
                                index = DB.Rows[CurRow][5].ToString().Substring(2, 2);
                                data = useMask(DB.Rows[CurRow][5].ToString());
                                Program.main.SendData_write(SID, index, data, true);
                                break;

                            case "G":
                                writeEN = false;
                                writeDataEN_timer.Start();
                                SID = DB.Rows[CurRow][5].ToString().Substring(0, 2);
                                index = DB.Rows[CurRow][5].ToString().Substring(2, 2);
                                data = useMask(DB.Rows[CurRow][5].ToString());
                                Program.main.SendData_write(SID, index, data, true);
                                break;
                        }

                        // Ends editing and moves to column 0 for any editable row, even when no
                        // write was sent.
                        dataGridView1.EndEdit();
                        dataGridView1.CurrentCell = dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[0];
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Runs on every cell leave: it restarts the write lockout so writeEN returns 100 ms later,
        /// commits the edit, resets the drawing changes CellBeginEdit made for "G", "X" and "XG"
        /// rows, and rebuilds the cells.
        /// </summary>
        private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            writeDataEN_timer.Start();
            dataGridView1.EndEdit();
            
            if (control[CurRow].Equals("G"))
            {
                if (toDisplay[CurRow][Program.main.user].Equals('E'))
                {
                    if (checkBoxAndImage[CurRow] != null) checkBoxAndImage[CurRow].Style.Padding = new Padding(30);
                }
            }
            if (control[CurRow].Equals("X") || control[CurRow].Equals("XG"))
            {
                if (toDisplay[CurRow][Program.main.user].Equals('E'))
                {
                    if (CheckBoxCell[CurRow] != null) CheckBoxCell[CurRow].FlatStyle = FlatStyle.Flat;
                    // The next toggle on an "X" row again keeps writeEN set, and CurCol 0 stops
                    // the Enter handlers from acting until a new edit starts.
                    firstClick = true;
                    CurCol = 0;
                }
            }
            if (control[CurRow].Equals("A"))
            {
                // The first mouse up in the next cell will be ignored by CellMouseUp.
                firstClick_ascii = true;
            }
            resizeObjects();
        }

        /// <summary>
        /// Records the cell being edited for the key and mouse handlers and prepares the cell: "G"
        /// cells lose their padding, "X" and "XG" cells get the standard look, and "S" rows
        /// subscribe CellEndEdit once for this edit.
        /// </summary>
        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            CurRow = e.RowIndex;
            CurCol = e.ColumnIndex;

            if (control[CurRow].Equals("G"))
            {
                if (toDisplay[CurRow][Program.main.user].Equals('E'))
                {
                    if (checkBoxAndImage[CurRow] != null) checkBoxAndImage[CurRow].Style.Padding = new Padding(0);
                }
            }
            if (control[CurRow].Equals("S"))
            {
                // CellEndEdit is subscribed each time an S cell starts editing, once.
                dataGridView1.CellEndEdit -= dataGridView1_CellEndEdit;
                dataGridView1.CellEndEdit += dataGridView1_CellEndEdit;
            }
            if (control[CurRow].Equals("X") || control[CurRow].Equals("XG"))
            {
                if (toDisplay[CurRow][Program.main.user].Equals('E'))
                {
                    if (CheckBoxCell[CurRow] != null) CheckBoxCell[CurRow].FlatStyle = FlatStyle.Standard;
                }
            }
        }

        /// <summary>
        /// Enter in an editable combo of column 1 writes the selected index as four hex digits, for
        /// example index 2 as "0002", pauses readings for 100 ms and moves the current cell to
        /// column 0.
        /// </summary>
        private void comboBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if ((toDisplay[dataGridView1.CurrentCell.RowIndex][Program.main.user].Equals('E')) && (e.KeyData == Keys.Enter || e.KeyData == Keys.Return) && CurCol == 1)
            {
                writeEN = false;
                writeDataEN_timer.Start();
                ComboBox cb = sender as ComboBox;
                int index = cb.SelectedIndex;
                string SID = DB.Rows[CurRow][5].ToString().Substring(0, 2);
                string reg = DB.Rows[CurRow][5].ToString().Substring(2, 2);

                Program.main.SendData_write(SID, reg, index.ToString("X4"), true);
                dataGridView1.CurrentCell = dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex].Cells[0];
            }
        }

        /// <summary>
        /// Handles a mouse press in column 1 of a row the user may edit. Check box rows toggle only
        /// when the press falls inside a 16 px box, and save the new states for useMask without
        /// sending; button rows send an empty write; "A" rows place the caret under the pointer.
        /// After that, any cell without an open editor starts editing and selects up to three
        /// characters from the press point. Errors are swallowed.
        /// </summary>
        private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                int i = e.RowIndex;
                int j = e.ColumnIndex;
                int x = e.X;
                int y = e.Y;
                int width = dataGridView1.Columns[j].Width;
                int height = dataGridView1.Rows[i].Height;
                bool boxHit = false;
                int size = 16;

                if (j == 1 && toDisplay[i][Program.main.user].Equals('E'))
                {
                    switch (control[i])
                    {
                        case "X":
                            // The box is centered: for a 100 px wide, 30 px high cell the press
                            // must fall where 42 < x < 58 and 7 < y < 23.
                            if ((width - size) / 2 < x && width - (width - size) / 2 > x)
                            {
                                if ((height - size) / 2 < y && height - (height - size) / 2 > y) boxHit = true;
                            }
                            if (boxHit && CheckBoxEnabled[i])
                            {
                                // The first toggle leaves writeEN as it is; later toggles clear it
                                // until writeDataEN_timer sets it again.
                                if (!firstClick) writeEN = false;

                                // The cell value must already be a bool, so a box that has never
                                // received a reading throws here and the catch ignores the press.
                                if (!(bool)dataGridView1[j, i].Value)
                                {
                                    CheckBoxCell[i].Value = true;
                                }
                                else
                                {
                                    CheckBoxCell[i].Value = false;
                                }
                                SaveCheckBoxValues();
                                writeDataEN_timer.Start();
                                dataGridView1.EndEdit();
                                firstClick = false;
                            }
                            break;
                        case "XG":
                            if ((width - size) / 2 < x && width - (width - size) / 2 > x) if ((height - size) / 2 < y && height - (height - size) / 2 > y) boxHit = true;
                            // The enabled flag is looked up for the grid's current row rather than
                            // for the pressed row.
                            if (boxHit && CheckBoxEnabled[dataGridView1.CurrentCell.RowIndex])
                            {
                                writeEN = false;

                                if (!(bool)dataGridView1[j, i].Value)
                                {
                                    CheckBoxCell[i].Value = true;
                                }
                                else
                                {
                                    CheckBoxCell[i].Value = false;
                                }
                                SaveCheckBoxValues();
                                writeDataEN_timer.Start();
                                dataGridView1.EndEdit();
                            }
                            break;
                        case "G":
                            // The "G" box sits at the right edge: the press must be in the last 16
                            // px of the width and centered vertically.
                            if ((width - size) < x) if ((height - size) / 2 < y && height - (height - size) / 2 > y) boxHit = true;
                            if (boxHit)
                            {
                                writeEN = false;

                                if (!(bool)dataGridView1.CurrentCell.Value)
                                {
                                    checkBoxAndImage[i].Value = true;

                                }
                                else
                                {
                                    checkBoxAndImage[i].Value = false;
                                }
                                SaveCheckBoxValues();
                                writeDataEN_timer.Start();
                                dataGridView1.EndEdit();
                            }
                            break;
                        case "B":
                            // Disabled buttons ignore presses; enabled ones send an empty value to
                            // the row's address.
                            if (!((DataGridViewDisableButtonCell)ButtonCell[i]).Enabled) break;

                            string SID = DB.Rows[i][5].ToString().Substring(0, 2);
                            string index = DB.Rows[i][5].ToString().Substring(2, 2);
                            Program.main.SendData_write(SID, index, "", true);
                            break;
                        case "BZ":
                            if (!((DataGridViewDisableButtonCell)ButtonCell[i]).Enabled) break;

                            string SID_ = DB.Rows[i][5].ToString().Substring(0, 2);
                            string index_ = DB.Rows[i][5].ToString().Substring(2, 2);
                            // Same write as "B" but with the last argument false.
                            Program.main.SendData_write(SID_, index_, "", false);
                            break;

                        case "A":
                            TextBox textBox = (TextBox)dataGridView1.EditingControl;
                            if (textBox != null)
                            {

                                // The text is taken as centered in the cell: each character's
                                // middle lies at cell width / 2 - text width / 2 + width up to and
                                // including it - half its own width. The caret goes after the last
                                // character whose middle lies left of the press. For example, in a
                                // 100 px cell with "AB" measured 20 px and each letter 10 px, the
                                // middles are at 45 and 55, so a press at x = 48 puts the caret at
                                // 1.
                                int TextWidth = TextRenderer.MeasureText(textBox.Text, dataGridView1.Font).Width;
                                int midCellX = 0;

                                for (int ix = 0; ix < textBox.Text.Length; ix++)
                                {
                                    int widthToPosition = TextRenderer.MeasureText(textBox.Text.Substring(0, ix + 1), this.Font).Width; //current width to position
                                    int charWidth = TextRenderer.MeasureText(textBox.Text[ix].ToString(), this.Font).Width / 2; //middle of current letter width
                                    double curentCellX = dataGridView1.CurrentCell.Size.Width / 2 - TextWidth / 2 + widthToPosition - charWidth;
                                    if (curentCellX > e.X) break;
                                    midCellX = ix + 1;
                                }
                                CursorStartPosition = midCellX;
                                textBox.SelectionStart = midCellX;
                                // SelectionStart never exceeds the text length, so the minimum
                                // with 0 is 0 and only the caret is placed.
                                textBox.SelectionLength = Math.Min(0, textBox.Text.Length - textBox.SelectionStart);


                            }
                            break;
                    }
                }
                // Runs for every column and access level, not only the editable cases above.
                if (dataGridView1.EditingControl == null)
                {
                    dataGridView1.BeginEdit(false);
                    TextBox textBox = (TextBox)dataGridView1.EditingControl;
                    if (textBox != null)
                    {
                        int position = textBox.GetCharIndexFromPosition(e.Location);
                        textBox.SelectionStart = position;
                        // For example, a press over character 2 of "12345" selects "345".
                        textBox.SelectionLength = Math.Min(3, textBox.Text.Length - textBox.SelectionStart);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handles drag selection in "A" cells: the release position is found with the same
        /// centering rule as in CellMouseDown, and the text between it and CursorStartPosition is
        /// selected in either direction. The first mouse up after leaving an "A" cell and the mouse
        /// up after a double-click change nothing.
        /// </summary>
        private void dataGridView1_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (firstClick_ascii)
                {
                    firstClick_ascii = false;
                    return;
                }
                int i = e.RowIndex;

                switch (control[i])
                {
                    case "A":
                        if (doubleClick)
                        {
                            doubleClick = false;
                            break;
                        }
                        TextBox textBox = (TextBox)dataGridView1.EditingControl;
                        if (textBox != null)
                        {

                            int TextWidth = TextRenderer.MeasureText(textBox.Text, dataGridView1.Font).Width;
                            int midCellX = 0;

                            for (int ix = 0; ix < textBox.Text.Length; ix++)
                            {
                                int widthToPosition = TextRenderer.MeasureText(textBox.Text.Substring(0, ix + 1), this.Font).Width; //current width to position
                                int charWidth = TextRenderer.MeasureText(textBox.Text[ix].ToString(), this.Font).Width / 2; //middle of current letter width
                                double curentCellX = dataGridView1.CurrentCell.Size.Width / 2 - TextWidth / 2 + widthToPosition - charWidth;
                                if (curentCellX > e.X) break;
                                midCellX = ix + 1;
                            }
                            // The caret is placed at the release point first; the selection below
                            // replaces it.
                            textBox.Select(midCellX, 0);
                            if (CursorStartPosition > midCellX)
                            {
                                textBox.Select(midCellX, CursorStartPosition - midCellX);
                            }
                            else
                            {
                                textBox.Select(CursorStartPosition, midCellX - CursorStartPosition);
                            }
                        }
                        break;
                    default:
                        break;
                }


            }
            catch
            {
            }
        }

        /// <summary>
        /// Selects the whole text of an "A" row's editor. Windows Forms raises DoubleClick before
        /// the second mouse up, so the flag set here makes that mouse up leave the selection alone.
        /// </summary>
        private void DataGridView1_DoubleClick(object sender, EventArgs e)
        {
            switch (control[CurRow])
            {
                case "A":
                    TextBox textBox = (TextBox)dataGridView1.EditingControl;
                    if (textBox != null)
                    {
                        doubleClick = true;
                        textBox.Select(0, textBox.Text.Length);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ORs the masks of every DB row whose column 5 address equals writeCMD and whose saved
        /// check state is true, and returns four hex digits. For example, two rows with masks 1 and
        /// 4 on one address give "0001" when only the first is checked and "0005" when both are.
        /// </summary>
        private string useMask(string writeCMD)
        {
            int data = 0;
            int useBit = 0;

            for (int i = 0; i < DB.Rows.Count; i++)
            {
                // writeCMD is compared with the cell object itself, which matches only when the
                // cell holds the same text as a string.
                if (writeCMD.Equals(DB.Rows[i][5]))
                {
                    useBit = int.Parse(mask[i]);

                    if (checkBoxValues[i])
                    {
                        data |= int.Parse(mask[i]);
                    }
                }
            }

            return data.ToString("X4");
        }

        /// <summary>
        /// Copies the column 1 check state of every "G", "X" and "XG" row into checkBoxValues; any
        /// other row keeps its old entry. A row whose cell has no bool value throws and ends the
        /// copy there.
        /// </summary>
        private void SaveCheckBoxValues()
        {
            for (int i = 0; i < checkBoxValues.Length; i++)
            {
                if (control[i].Equals("G") || control[i].Equals("X") || control[i].Equals("XG"))
                {
                    if ((bool)dataGridView1[1, i].Value)
                    {
                        checkBoxValues[i] = true;
                    }
                    else
                    {
                        checkBoxValues[i] = false;
                    }
                }

            }
        }

        /// <summary>
        /// Sends the number typed in an "S" row's editor when Enter is released in column 1. The
        /// handler removes itself first, so it runs once per subscription made in
        /// dataGridView_EditingControlShowing, and marks the key as handled.
        /// </summary>
        private void DataGridView1_KeyUp(object sender, KeyEventArgs e)
        {
            dataGridView1.KeyUp -= DataGridView1_KeyUp;
            if (e.Handled) return;
            if (toDisplay[CurRow][Program.main.user].Equals('E')) 
            { 
                if ((e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return) && CurCol == 1)
                {
                    int k = 0;
                    // Walks up from the current row to the nearest visible row; the current row is
                    // normally visible, so k stays 0.
                    while (dataGridView1.CurrentCell.RowIndex-k > 0)
                    {
                        if (dataGridView1.Rows[dataGridView1.CurrentCell.RowIndex - k].Visible)
                        {
                            break;
                        }
                        k++;
                    }
                    // The write goes ahead only when the Enter has left the current cell one
                    // column left of the edited one on the same row, as ProcessCmdKey or
                    // CellEndEdit move it.
                    if ((dataGridView1.CurrentCell.RowIndex - k != CurRow) || (dataGridView1.CurrentCell.ColumnIndex + 1 != CurCol))
                        return;

                    NumericUpDown nudEdit = Nud_Edit;
                    // The entered value is turned back into a raw register value. Offset is
                    // subtracted, the rest is divided by koef, and the result is truncated by the int
                    // cast. The lines below redo this with a half-step nudge that suits the row's
                    // precision.
                    int output = (int)((float.Parse(nudEdit.Value.ToString()) - offset[CurRow]) / koef[CurRow]);
                    // For example, with koef 0.1 and offset 0 the value 12.3 gives 12.3 / 0.1 plus
                    // 0.05, cut to 123, which is sent as "007B".
                    if (koef[CurRow] < 0.1) output = (int)((float.Parse(nudEdit.Value.ToString()) - offset[CurRow]) / koef[CurRow] + 0.005f);
                    else if (koef[CurRow] < 1) output = (int)((float.Parse(nudEdit.Value.ToString()) - offset[CurRow]) / koef[CurRow] + 0.05f);
                    else if (koef[CurRow] >= 1) output = (int)((float.Parse(nudEdit.Value.ToString()) - offset[CurRow]) / koef[CurRow] + 0.5f);
                    string SID = DB.Rows[CurRow][5].ToString().Substring(0, 2);
                    string reg = DB.Rows[CurRow][5].ToString().Substring(2, 2);
                    Program.main.SendData_write(SID, reg, output.ToString("X4"), true);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Records the number editor that lost focus for DataGridView1_KeyUp to read.
        /// </summary>
        private void NumericUpDown_Leave(object sender, EventArgs e)
        {
            Nud_Edit = sender as NumericUpDown;
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // After an edit ends, the current cell returns one column to the left.
                dataGridView1.CurrentCell = dataGridView1.Rows[CurRow].Cells[CurCol - 1];
            }
            catch { }
            // Each subscription serves the edit it was made for. .NET refuses the move above while
            // the current cell changes, and the handler left there; Mono allows it, and a handler
            // kept for later edits would put the last read values back over the typed text.
            dataGridView1.CellEndEdit -= dataGridView1_CellEndEdit;
        }

        /// <summary>
        /// For "S" rows, Enter moves the current cell left to the nearest visible column, which
        /// ends the edit, instead of the grid's default move down, and returns true so the grid
        /// never sees the key. On the last column it moves to column 0 of the next row. Any error,
        /// for example stepping left from column 0, moves the current cell to row 0, column 0.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                if (control[CurRow].Equals("S"))
                {

                    // columnIndex and rowIndex are the current cell's column and row; only
                    // columnIndex changes below.
                    int columnIndex = dataGridView1.CurrentCell.ColumnIndex;
                    int rowIndex = dataGridView1.CurrentCell.RowIndex;
                    int startRowIndex = rowIndex;
                    if ((keyData == Keys.Enter || keyData == Keys.Return))
                    {
                        if (columnIndex == dataGridView1.Columns.Count - 1)
                        {
                            if (notlastColumn)
                            {
                                dataGridView1.CurrentCell = dataGridView1.Rows[startRowIndex].Cells[0];

                            }
                            dataGridView1.CurrentCell = dataGridView1[0, rowIndex + 1];
                        }
                        else
                        {
                            // From column 1 this lands on column 0; a hidden column is skipped.
                            do { columnIndex--; } while (!dataGridView1[columnIndex, rowIndex].Visible);

                            dataGridView1.CurrentCell = dataGridView1[columnIndex, rowIndex];
                        }
                        return true;
                    }
                }
            }
            catch
            {
                dataGridView1.CurrentCell = dataGridView1[0, 0];
            }

            // Other keys, and every key on rows other than "S", get the default handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
