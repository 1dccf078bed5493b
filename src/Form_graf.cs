/*
 * Plots live values of the variables described by the rows of DB on a line chart, and saves or
 * loads the sampled points as .grp text files. updateValues stores a raw hex string per row; the
 * 100 ms Sampling timer scales those strings into the last GraphPoint of Points and starts a new
 * one once every row has a value; the 400 ms updateGUI timer copies finished points into the
 * chart. Series are kept in pairs, a live series named by its row index and an "F" series drawing
 * FilePoints, and osaY_traces holds the value slot each series plots. The Osa X and Osa Y menus
 * pick those slots. updateValues needs Initialize to have run first, because Initialize creates
 * CurrentValues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;

namespace FenviRa
{
    public partial class Form_graf : Form
    {        
        /// <summary>
        /// One row per variable. Column 15 holds the axis flag, columns 12 and 13 the coefficient
        /// and offset, and columns 8/9, 16/17, 19/20, 22/23 and 25/26 the name and unit for each
        /// language. Initialize reads it, so its rows need to be in place before the first Load.
        /// </summary>
        public DataTable DB = new DataTable();
        public string database;
        
        /// <summary>
        /// Index of the point now being filled. NewPoint keeps it equal to Points.Count - 1; it is
        /// -1 only between ClearPoints and NewPoint.
        /// </summary>
        int Pointer = -1;
        /// <summary>
        /// Length of every point's value array. Slot 0 is time and slot i + 1 is DB row i, so three
        /// rows give 4.
        /// </summary>
        int variables = 0;
        /// <summary>
        /// First index in Points not yet drawn into the live series; setting it to 0 makes the next
        /// tick redraw from the start.
        /// </summary>
        int lastIndex = 0;

        /// <summary>
        /// The last entry is always the point still being filled, so drawing and saving both stop
        /// one entry short of the end.
        /// </summary>
        List<GraphPoint> Points = new List<GraphPoint>();
        /// <summary>
        /// Points read from a .grp file. They are drawn only into the "F" series.
        /// </summary>
        List<GraphPoint> FilePoints = new List<GraphPoint>();
        /// <summary>
        /// Runs parallel to chart.Series, one value slot per series, so each add or remove of a
        /// series pair must add or remove two entries here.
        /// </summary>
        List<int> osaY_traces = new List<int>();
        /// <summary>
        /// Value slot used for X: 0 is time, and i is DB row i - 1.
        /// </summary>
        int osaX = 0;

        Timer updateGUI = new Timer();
        Timer Sampling = new Timer();
        Timer bring_timer = new Timer();

        /// <summary>
        /// Raw strings per DB row, null until updateValues first fills that row. OnLoad also treats
        /// a non-null array as a sign that Initialize already ran.
        /// </summary>
        string[] CurrentValues;

        string time = "";

        /// <summary>
        /// items, units, koef and offset are all indexed by DB row.
        /// </summary>
        string[] items;
        string[] units;
        float[] koef;
        float[] offset;

        /// <summary>
        /// When set, the next Resize clears it and skips the delayed bring-to-front.
        /// </summary>
        bool bringLock = false;

        /// <summary>
        /// Localized texts for the dialogs and error messages, filled by setLanguage; file is
        /// appended to the legends of the "F" series.
        /// </summary>
        string nactiGraf = "";
        string ulozGraf = "";
        string chyba = "";
        string spatnySoubor = "";
        string poskozenySoubor = "";
        string file = "";

        /// <summary>
        /// Decides whether a newly added "F" series is shown in the legend.
        /// </summary>
        bool fileLoaded = false;

        public Form_graf()
        {
            // Only the intervals and handlers are set here. Initialize starts Sampling and
            // updateGUI, and Resize starts bring_timer.
            InitializeComponent();
            
            updateGUI.Interval = 400;
            updateGUI.Tick += UpdateGUI_Tick;
            Sampling.Interval = 100;
            Sampling.Tick += Sampling_Tick;

            bring_timer.Interval = 100;
            bring_timer.Tick += bring_timer_Tick;
        }

        /// <summary>
        /// Acts as a one-shot: it stops itself after the first tick, so each Resize brings the form
        /// forward once, 100 ms later.
        /// </summary>
        private void bring_timer_Tick(object sender, EventArgs e)
        {            
            this.BringToFront();
            bring_timer.Stop();
        }

        /// <summary>
        /// Live series get the points from lastIndex to Count - 2 added, so the unfinished last
        /// point is skipped. With 6 points and lastIndex 2, points 2 to 4 are added and lastIndex
        /// becomes 5. An "F" series is rebuilt from all of FilePoints only when it holds fewer
        /// points, which happens after ClearSeries or a new load.
        /// </summary>
        private void UpdateGUI_Tick(object sender, EventArgs e)
        {
            for (int i = 0; i < chart.Series.Count; i++)
            {
                // Live series are named by a row number, so only file series start with "F".
                if (!chart.Series[i].Name.StartsWith("F"))
                {
                    for (int j = lastIndex; j < Points.Count - 1; j++)
                    {
                        chart.Series[i].Points.AddXY(Points[j].value[osaX], Points[j].value[osaY_traces[i]]);
                    }
                }
                else
                {
                    if (chart.Series[i].Points.Count < FilePoints.Count)
                    {
                        chart.Series[i].Points.Clear();
                        for (int z = 0; z < FilePoints.Count; z++)
                        {
                            chart.Series[i].Points.AddXY(FilePoints[z].value[osaX], FilePoints[z].value[osaY_traces[i]]);
                        }
                    }
                }


            }
            lastIndex = Points.Count - 1;
        }

        // Mono raises Load again whenever the window is made anew (a border style change does
        // that, e.g. on moving into a tab); Initialize, which sets CurrentValues, runs once.
        protected override void OnLoad(EventArgs e)
        {
            if (CurrentValues == null) base.OnLoad(e);
        }

        private void Form_graf_Load(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Picks the name and unit columns for Properties.Settings.Default.Language and translates
        /// the menus. Any other setting value leaves every string and items as they were. It then
        /// relabels the existing series and menu entries, so it can be called again after a
        /// language change.
        /// </summary>
        public void setLanguage()
        {
            switch (Properties.Settings.Default.Language)
            {
                case "CZ":
                    items = ((from row in DB.Rows.Cast<DataRow>() select row[8].ToString())).ToArray();
                    units = ((from row in DB.Rows.Cast<DataRow>() select row[9].ToString())).ToArray();
                    time = "Čas";
                    osaXToolStripMenuItem.Text = "Osa X";
                    osaYToolStripMenuItem.Text = "Osa Y";
                    nastaveniToolStripMenuItem.Text = "Nastavení";
                    loadFileToolStripMenuItem.Text = "Načti soubor...";
                    saveFileToolStripMenuItem.Text = "Ulož soubor...";
                    souborToolStripMenuItem.Text = "Soubor";
                    ulozGraf = "Uložit...";
                    nactiGraf = "Načti...";
                    chyba = "Chyba";
                    spatnySoubor = "Neodpovídá verze databáze načteného souboru!";
                    poskozenySoubor = "Soubor je poškozen!";
                    file = "(Soubor)";
                    break;
                case "EN":
                    items = ((from row in DB.Rows.Cast<DataRow>() select row[16].ToString())).ToArray();
                    units = ((from row in DB.Rows.Cast<DataRow>() select row[17].ToString())).ToArray();
                    time = "Time";
                    osaXToolStripMenuItem.Text = "Axis X";
                    osaYToolStripMenuItem.Text = "Axis Y";
                    nastaveniToolStripMenuItem.Text = "Settings";
                    loadFileToolStripMenuItem.Text = "Load file...";
                    saveFileToolStripMenuItem.Text = "Save file...";
                    souborToolStripMenuItem.Text = "File";
                    ulozGraf = "Save...";
                    nactiGraf = "Load...";
                    chyba = "Error";
                    spatnySoubor = "The database version of the loaded file does not match!";
                    poskozenySoubor = "File is corrupt!";
                    file = "(File)";
                    break;
                case "RJ":
                    items = ((from row in DB.Rows.Cast<DataRow>() select row[19].ToString())).ToArray();
                    units = ((from row in DB.Rows.Cast<DataRow>() select row[20].ToString())).ToArray();
                    time = "Время";
                    osaXToolStripMenuItem.Text = "Ось X";
                    osaYToolStripMenuItem.Text = "Ось Y";
                    nastaveniToolStripMenuItem.Text = "Настройки";
                    loadFileToolStripMenuItem.Text = "Загрузить файл...";
                    saveFileToolStripMenuItem.Text = "Сохранить файл...";
                    souborToolStripMenuItem.Text = "Файл";
                    ulozGraf = "Сохранить...";
                    nactiGraf = "Загрузить...";
                    chyba = "Ошибка";
                    spatnySoubor = "Версия базы данных загруженного файла не совпадает!";
                    poskozenySoubor = "Файл поврежден!";
                    file = "(Файл)";
                    break;
                case "DE":
                    items = ((from row in DB.Rows.Cast<DataRow>() select row[22].ToString())).ToArray();
                    units = ((from row in DB.Rows.Cast<DataRow>() select row[23].ToString())).ToArray();
                    time = "Zeit";
                    osaXToolStripMenuItem.Text = "Achse X";
                    osaYToolStripMenuItem.Text = "Achse Y";
                    nastaveniToolStripMenuItem.Text = "Einstellungen";
                    loadFileToolStripMenuItem.Text = "Datei laden ...";
                    saveFileToolStripMenuItem.Text = "Datei speichern ...";
                    souborToolStripMenuItem.Text = "Datei";
                    ulozGraf = "Speichern...";
                    nactiGraf = "Lade...";
                    chyba = "Fehler";
                    spatnySoubor = "Die Datenbankversion der geladenen Datei stimmt nicht überein!";
                    poskozenySoubor = "Datei ist beschädigt!";
                    file = "(Datei)";
                    break;
                case "PL":
                    items = ((from row in DB.Rows.Cast<DataRow>() select row[25].ToString())).ToArray();
                    units = ((from row in DB.Rows.Cast<DataRow>() select row[26].ToString())).ToArray();
                    time = "Czas";
                    osaXToolStripMenuItem.Text = "Oś X";
                    osaYToolStripMenuItem.Text = "Oś Y";
                    nastaveniToolStripMenuItem.Text = "Ustawienia";
                    loadFileToolStripMenuItem.Text = "Załaduj plik...";
                    saveFileToolStripMenuItem.Text = "Zapisz plik...";
                    souborToolStripMenuItem.Text = "Plik";
                    ulozGraf = "Zapisz...";
                    nactiGraf = "Załaduj...";
                    chyba = "Błąd";
                    spatnySoubor = "Wersja bazy danych załadowanego pliku nie jest zgodna!";
                    poskozenySoubor = "Plik jest uszkodzony!";
                    file = "(Plik)";
                    break;
            }

            for (int i = 0; i < chart.Series.Count; i++)
            {
                // Series alternate live and file, so even indexes carry a plain row number and odd
                // ones have the "F" stripped before parsing.
                if (i % 2 == 0)
                    chart.Series[i].LegendText = getYLabel(int.Parse(chart.Series[i].Name));
                if (i % 2 == 1)
                    chart.Series[i].LegendText = getYLabel(int.Parse(chart.Series[i].Name.Substring(1)));
            }

            for (int i = 0; i < osaYToolStripMenuItem.DropDownItems.Count; i++)
            {
                osaYToolStripMenuItem.DropDownItems[i].Text = items[i];
            }

            // Entry 0 of the X menu is time, so X entry i shows row i - 1.
            for (int i = 0; i < osaXToolStripMenuItem.DropDownItems.Count; i++)
            {
                if (i == 0)
                {
                    osaXToolStripMenuItem.DropDownItems[i].Text = time;
                }
                else
                {
                    osaXToolStripMenuItem.DropDownItems[i].Text = items[i - 1];
                }
            }

        }

        /// <summary>
        /// Builds the axis menus from the flags in column 15, where "2" or "3" offers a row on Y
        /// and "1" or "3" offers it on X. It reads the scaling per row, starts the first point and
        /// the first series pair, and starts both timers.
        /// </summary>
        private void Initialize()
        {
            int initialY_index = 0;
            int initialX_index = 0;

            string[] YesNo = ((from row in DB.Rows.Cast<DataRow>() select row[15].ToString())).ToArray();
            

            // Emptied first so setLanguage fills items fresh; with both menus cleared, its relabel
            // loops do nothing here.
            items = new string[] { };
            osaXToolStripMenuItem.DropDownItems.Clear();
            osaYToolStripMenuItem.DropDownItems.Clear();

            setLanguage();

            variables = items.Length+1;

            

            koef = new float[DB.Rows.Count];
            offset = new float[DB.Rows.Count];
            CurrentValues = new string[DB.Rows.Count];
            //nacitani koeficientu a offsetu
            for (int i = 0; i < DB.Rows.Count; i++)
            {
                // An empty cell means no scaling: coefficient 1 and offset 0. The coefficient is
                // parsed with only a decimal point allowed, so a sign is rejected; the offset uses
                // the default float style. Both use the current culture.
                if (DB.Rows[i][12].ToString().Equals(""))
                    koef[i] = 1;
                else
                    koef[i] = float.Parse(DB.Rows[i][12].ToString(),System.Globalization.NumberStyles.AllowDecimalPoint);
                if (DB.Rows[i][13].ToString().Equals(""))
                    offset[i] = 0;
                else
                    offset[i] = float.Parse(DB.Rows[i][13].ToString());
            }

            ToolStripMenuItem[] menuItemsOsaY = new ToolStripMenuItem[items.Length];
            for (int i = 0; i < menuItemsOsaY.Length; i++)
            {
                menuItemsOsaY[i] = new ToolStripMenuItem();
                // Y entries are named by row index, which is why their value slot is name + 1
                // wherever they are used.
                menuItemsOsaY[i].Name = i.ToString();
                menuItemsOsaY[i].Text = items[i];
                menuItemsOsaY[i].Click += MenuItemsOsaY_Click;

                if (YesNo[i].Equals("2") || YesNo[i].Equals("3"))
                {
                    menuItemsOsaY[i].Visible = true;
                    // The last row offered for Y becomes the initial trace, or row 0 if no row is
                    // offered.
                    initialY_index = i;
                }
                else
                {
                    menuItemsOsaY[i].Visible = false;
                }
            }
            osaYToolStripMenuItem.DropDownItems.AddRange(menuItemsOsaY);


            ToolStripMenuItem[] menuItemsOsaX = new ToolStripMenuItem[items.Length + 1];
            menuItemsOsaX[0] = new ToolStripMenuItem();
            menuItemsOsaX[0].Name = "0";
            menuItemsOsaX[0].Text = time;
            menuItemsOsaX[0].Click += MenuItemsOsaX_Click;
            // Time always stays in the X menu but hidden. If no row is flagged for X,
            // initialX_index stays 0 and time is the X axis.
            menuItemsOsaX[0].Visible = false;

            for (int i = 1; i < menuItemsOsaX.Length; i++)
            {
                menuItemsOsaX[i] = new ToolStripMenuItem();
                // X entries are named by their value slot directly, so the name can go straight
                // into osaX.
                menuItemsOsaX[i].Name = i.ToString();
                menuItemsOsaX[i].Text = items[i-1];
                menuItemsOsaX[i].Click += MenuItemsOsaX_Click;

                if (YesNo[i-1].Equals("1") || YesNo[i-1].Equals("3"))
                {
                    menuItemsOsaX[i].Visible = true;
                    initialX_index = i;
                }
                else
                {
                    menuItemsOsaX[i].Visible = false;
                }
            }
            osaXToolStripMenuItem.DropDownItems.AddRange(menuItemsOsaX);


            ClearPoints();
            NewPoint();

            AddSeries(initialY_index.ToString());
            osaX = initialX_index;
            // Two entries, one for the live series and one for its "F" partner that AddSeries
            // creates.
            osaY_traces.Add(initialY_index + 1);
            osaY_traces.Add(initialY_index + 1);

            chart.ChartAreas[0].AxisX.Title = getXLabel(initialX_index);
            chart.Series[0].LegendText = getYLabel(initialY_index);

            // The OK image also serves as the selection marker that MenuItemsOsaY_Click tests.
            osaXToolStripMenuItem.DropDownItems[initialX_index].Image = global::FenviRa.Properties.Resources.OK;
            osaYToolStripMenuItem.DropDownItems[initialY_index].Image = global::FenviRa.Properties.Resources.OK;

            chart.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
            chart.ChartAreas[0].CursorX.AutoScroll = true;
            chart.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;

            chart.ChartAreas[0].AxisY.ScaleView.Zoomable = true;
            chart.ChartAreas[0].CursorY.AutoScroll = true;
            chart.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;

            // Sets fixed label spacing of 5 X units with two decimals.
            chart.ChartAreas[0].AxisX.Interval = 5;
            chart.ChartAreas[0].AxisX.LabelStyle.Format = "0.00";


            chart.Legends.Add("main");
            Sampling.Start();        
            updateGUI.Start();
        }
        
        /// <summary>
        /// Takes a DB row index, unlike getXLabel, which takes a value slot.
        /// </summary>
        private string getYLabel(int index)
        {
            return items[index] + " [" + units[index] + "]";
        }

        private string getXLabel(int index)
        {
            if (index == 0)
            {
                // Time is counted in milliseconds, since Sampling_Tick stamps each point with
                // Interval times its index.
                return time + " [ms]";
            }
            else
            {
                return items[index-1] + " [" + units[index-1] + "]";
            }
        }
        
        /// <summary>
        /// Toggles one Y trace, using the item's image as the on/off state. Turning it off removes
        /// the matching live series and the "F" series after it, together with their two
        /// osaY_traces entries, so the lists stay aligned. Turning it on appends a new pair at the
        /// end. Either way all series are emptied so the next tick redraws them from the start.
        /// </summary>
        private void MenuItemsOsaY_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = (ToolStripMenuItem)sender;

            if (tsi.Image != null)
            {
                tsi.Image = null;
                for (int i = 0; i < chart.Series.Count; i++)
                {
                    if (tsi.Name.Equals(chart.Series[i].Name))
                    {
                        // After the first RemoveAt, index i holds the partner "F" series and its
                        // slot, so the same index is removed twice.
                        osaY_traces.RemoveAt(i);
                        chart.Series.RemoveAt(i);

                        osaY_traces.RemoveAt(i);
                        chart.Series.RemoveAt(i);
                    }
                }
            }
            else
            {
                tsi.Image = global::FenviRa.Properties.Resources.OK;
                osaY_traces.Add(int.Parse(tsi.Name) + 1);
                osaY_traces.Add(int.Parse(tsi.Name) + 1);
                AddSeries(int.Parse(tsi.Name).ToString());
            }
            ClearSeries();
            lastIndex = 0;
        }

        /// <summary>
        /// Works like a radio group: it clears every image, marks the clicked one, and redraws
        /// everything against the new X slot.
        /// </summary>
        private void MenuItemsOsaX_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsi = (ToolStripMenuItem)sender;

            foreach (ToolStripMenuItem item in osaXToolStripMenuItem.DropDownItems)
            {
                item.Image = null;
            }
            tsi.Image = global::FenviRa.Properties.Resources.OK;

            osaX = int.Parse(tsi.Name);

            chart.ChartAreas[0].AxisX.Title = getXLabel(int.Parse(tsi.Name));

            ClearSeries();
            lastIndex = 0;
        }

        /// <summary>
        /// Stores the raw string only; it is parsed and scaled on the next Sampling tick.
        /// </summary>
        public void updateValues(string data, int index)
        {
            CurrentValues[index] = data;
        }

        /// <summary>
        /// Each value is the hex number after the first four characters, times koef, plus offset.
        /// For example, "01F4" there gives 500, and with koef 0.1 that becomes 50. While any row is
        /// still null, the current point is overwritten on each tick and no new point starts, so
        /// time does not advance.
        /// </summary>
        private void Sampling_Tick(object sender, EventArgs e)
        {
            bool AddPoint = true;
            for (int i = 0; i < CurrentValues.Length; i++)
            {
                if (CurrentValues[i] != null)
                {
                    // int.Parse with HexNumber reads eight digits with the top bit set as a
                    // negative number, for example FFFFFFFF as -1.
                    if ((int.Parse(CurrentValues[i].Substring(4), System.Globalization.NumberStyles.HexNumber) * koef[i]) + offset[i] != 0)
                    {
                        Points[Pointer].value[i + 1] = (int.Parse(CurrentValues[i].Substring(4), System.Globalization.NumberStyles.HexNumber) * koef[i]) + offset[i];
                    }
                    else
                    {
                        // A result of exactly zero is stored as this tiny non-zero float instead.
                        Points[Pointer].value[i + 1] = (float)0.00000000000000000000001;
                    }
                }
                else
                {
                    AddPoint = false;
                }
            }

            if (AddPoint)
            {
                // The time stamp comes from the point's index, not a clock: point 7 at 100 ms gets
                // 700.
                Points[Pointer].value[0] = Sampling.Interval * Pointer;
                NewPoint();
            }
        }

        /// <summary>
        /// Starts sampling again from time 0 and drops the loaded file. Series and their slots
        /// stay, and only their points and the file legends are cleared.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearPoints();
            NewPoint();

            for (int i = 0; i < chart.Series.Count; i++)
            {
                chart.Series[i].Points.Clear();
                if(i % 2 == 1)
                chart.Series[i].IsVisibleInLegend = false;
            }
            fileLoaded = false;
            FilePoints = new List<GraphPoint>();
        }
        
        private void ClearPoints()
        {
            // lastIndex is reset together with the list so the draw loop does not start beyond the
            // new end.
            lastIndex = 0;
            Pointer = -1;
            Points.Clear();
        }

        private void NewPoint()
        {
            Pointer++;
            // Every point gets the same length, variables, which the file loader also uses for
            // each line.
            Points.Add(new GraphPoint { value = new float[variables] });
        }

        /// <summary>
        /// name is a DB row index as a string. It adds the live series and then its "F" partner,
        /// which is why partners always sit at odd indexes.
        /// </summary>
        private void AddSeries(string name)
        {
            chart.Series.Add(name);
            chart.Series[chart.Series.Count-1].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            chart.Series[chart.Series.Count-1].MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;

            chart.Series[chart.Series.Count - 1].LegendText = getYLabel(int.Parse(name));

            // Runs between the two adds, so the live series already has an explicit palette colour
            // when the "F" series is added.
            chart.ApplyPaletteColors();
            chart.Series.Add("F" + name);
            chart.Series[chart.Series.Count - 1].ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            chart.Series[chart.Series.Count - 1].MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
            chart.Series[chart.Series.Count-1].LegendText = getYLabel(int.Parse(name)) + " " + file;
            if(fileLoaded)
                chart.Series[chart.Series.Count - 1].IsVisibleInLegend = true;
            else
                chart.Series[chart.Series.Count - 1].IsVisibleInLegend = false;
        }

        /// <summary>
        /// Scales each channel by 1.5, caps it at 255, and keeps alpha: 100 becomes 150, and 200
        /// gives 300, which is capped to 255.
        /// </summary>
        private Color getBrighterColor(Color c)
        {
            int r = c.R;
            int g = c.G;
            int b = c.B;

            double koef = 1.5;

            if (r * koef < 256)
                r = (int)(r * koef);
            else
                r = 255;

            if (g * koef < 256)
                g = (int)(g * koef);
            else
                g = 255;

            if (b * koef < 256)
                b = (int)(b * koef);
            else
                b = 255;

            return Color.FromArgb(c.A, r, g, b);

        }

        /// <summary>
        /// Empties the series but keeps them; callers also set lastIndex to 0 so the next tick
        /// refills them.
        /// </summary>
        private void ClearSeries()
        {
            for (int i = 0; i < chart.Series.Count; i++)
            {
                chart.Series[i].Points.Clear();
            }
        }

        private void Form_graf_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops both timers so no tick touches the chart after closing starts.
            Sampling.Stop();
            updateGUI.Stop();
        }

        private void chart_Click(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        private void Form_graf_Click(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        /// <summary>
        /// When minimized, it sends the main window's panel and tab control to the back. Any other
        /// resize arms the one-shot bring timer, unless bringLock is set to skip this one.
        /// </summary>
        private void Form_graf_Resize(object sender, EventArgs e)
        {
            if(WindowState == FormWindowState.Minimized)
            {               
                Program.main.panel_Container.SendToBack();
                Program.main.tabControl_Containter.SendToBack();
                
            }
            if (bringLock)
                bringLock = false;
            else
                bring_timer.Start();
        }

        private void Form_graf_Move(object sender, EventArgs e)
        {
            
            this.BringToFront();
        }

        private void loadFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = nactiGraf;
            openFileDialog.Filter = "Graph files (*.grp)|*.grp|All files (*.*)|*.*";
            openFileDialog.FileName = "";

            openFileDialog.ShowDialog();
        }

        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                bool wrongDatabase = false;
                String[] lines = File.ReadLines(openFileDialog.FileName).ToArray();
                if(!lines[1].Substring(4).Equals(Program.main.toolStripStatusLabelDatabaseVersion.Text))
                {                   
                    Program.main.ShowErrorDialog(chyba, spatnySoubor, 0);
                    wrongDatabase = true;
                }

                if (!wrongDatabase)
                {
                    FilePoints = new List<GraphPoint>();
                    for (int i = 3; i < lines.Length; i++)
                    {
                        FilePoints.Add(new GraphPoint { value = new float[variables] });
                        string[] words = lines[i].Split(';');
                        // Each line ends with ";", so Split yields an empty last word, which is
                        // skipped. A line with fewer fields leaves the rest of its slots at 0.
                        for (int j = 0; j < words.Length - 1; j++)
                        {
                            // Parsed with the current culture, which matches the ToString used
                            // when saving.
                            FilePoints[i - 3].value[j] = float.Parse(words[j]);                       
                        }
                    }
                    for (int i = 0; i < chart.Series.Count; i++)
                    {
                        // File series sit at the odd indexes.
                        if(i % 2 == 1)
                            chart.Series[i].IsVisibleInLegend = true;
                    }
                    
                    fileLoaded = true;
                    // The next GUI tick redraws every series, so the file series show this file.
                    ClearSeries();
                    lastIndex = 0;
                }
                else
                    return;
            
            }
            catch
            {
                Program.main.ShowErrorDialog(chyba, poskozenySoubor, 0);
            }
        }

        private void saveFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveFileDialog.Title = ulozGraf;
            saveFileDialog.Filter = "Graph files (*.grp)|*.grp|All files (*.*)|*.*";
            saveFileDialog.FileName = "";

            saveFileDialog.ShowDialog();
        }

        /// <summary>
        /// Writes the [Sys] and typ= lines and a [Data] line, then one line per finished point with
        /// every slot followed by ";". For example, three slots give "700;12.5;3;". The unfinished
        /// last point is left out.
        /// </summary>
        private void saveFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            string dataToWrite = "";
            dataToWrite = dataToWrite + "[Sys]" + Environment.NewLine;
            dataToWrite = dataToWrite + "typ=" + Program.main.toolStripStatusLabelDatabaseVersion.Text + Environment.NewLine;
            dataToWrite = dataToWrite + "[Data]" + Environment.NewLine;

            for (int i = 0; i < Points.Count-1 ; i++)
            {
                for (int j = 0; j < Points[i].value.Length; j++)
                {
                    dataToWrite = dataToWrite + Points[i].value[j].ToString() + ";";
                }
                dataToWrite += Environment.NewLine;
            }

            File.WriteAllText(saveFileDialog.FileName, dataToWrite);
        }

        private void Form_graf_LocationChanged(object sender, EventArgs e)
        {
            this.BringToFront();
            // Tells the main form through Form_Table_Moved after every location change.
            Program.main.Form_Table_Moved();
        }
    }
}
