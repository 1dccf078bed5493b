using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FenviRa
{
    public partial class Main : Form
    {
        /// <summary>
        /// Loads the database that matches the version the device just answered. Shows no dialog:
        /// DataRX calls it again with every answer while the database label stays empty.
        /// </summary>
        private void LoadDB()
        {
            LoadDBForVersion(toolStripStatusLabelDeviceVersion.Text);
        }

        /// <summary>
        /// Loads the database of the last loaded version again (offline, with a .par file loaded).
        /// </summary>
        private void LoadDB_z_databaze()
        {
            LoadDBForVersion(lastDatabase);
        }

        /// <summary>
        /// Finds the Databases file whose name starts with version chars 0-1 plus 4-5 ("220101"
        /// selects "2201*.mdb") and loads it. No file or a version mismatch leaves the database
        /// label empty.
        /// </summary>
        private void LoadDBForVersion(string version)
        {
            ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, "");
            if (version == null || version.Length < 6) return;
            string prefix = version.Substring(0, 2) + version.Substring(4, 2);
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "Databases");
            if (!Directory.Exists(folder)) return;

            foreach (string file in Directory.GetFiles(folder, "*.mdb"))
            {
                string fileName = Path.GetFileName(file);
                if (!fileName.StartsWith(prefix, StringComparison.Ordinal)) continue;

                MDB_Reader = new MDB_reader(file);
                if (!CheckDBName(fileName)) return;
                LoadDBs();
                BuildMenuItems();
                ActivateZalohaView();
                lastDatabase = DBs[DBs.Count - 1].Rows[0][5].ToString();
                ToolStripStatusLabel_SetText(statusStrip1, toolStripStatusLabelDatabaseVersion, lastDatabase);
                return;
            }
        }

        /// <summary>
        /// True when the database's own version (last table, row 0, column 5) gives the file
        /// name's first four characters as its chars 0-1 plus 4-5. Shows nothing itself.
        /// </summary>
        private bool CheckDBName(string fileName)
        {
            try
            {
                string[] names = MDB_Reader.TableNames();
                string version = MDB_Reader.Table(names[names.Length - 1]).Rows[0][5].ToString();
                return version.Length >= 6 &&
                    fileName.StartsWith(version.Substring(0, 2) + version.Substring(4, 2), StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces DBs, databases_ and databases with every table of MDB_Reader, in the same
        /// order, so one index selects the table, its name and its SWkeyValues entry.
        /// </summary>
        private void LoadDBs()
        {
            string[] names = MDB_Reader.TableNames();
            List<DataTable> tables = names.Select(name => MDB_Reader.Table(name)).ToList();
            DBs.Clear();
            DBs.AddRange(tables);
            databases_ = names;
            // Window and menu captions are the table names.
            databases = (string[])names.Clone();
        }

        /// <summary>
        /// One View menu item per table; runs on timer threads too, so it goes through the
        /// thread-safe menu helpers.
        /// </summary>
        private void BuildMenuItems()
        {
            ToolStripMenuItem_Clear(menuStrip2, viewToolStripMenuItem);
            ToolStripMenuItem[] items = new ToolStripMenuItem[databases.Length];
            for (int i = 0; i < databases.Length; i++)
            {
                items[i] = new ToolStripMenuItem();
                items[i].Name = databases_[i];
                items[i].Text = databases[i];
                items[i].Click += MenuItemClickHandler;
            }
            ToolStripMenuItems_Add(menuStrip2, viewToolStripMenuItem, items);
        }

        /// <summary>
        /// Backup reading is offered only when an "x" table has a 63xx read address (what
        /// getZalohaCMD asks for).
        /// </summary>
        private void ActivateZalohaView()
        {
            bool found = false;
            for (int d = 0; d < databases_.Length; d++)
            {
                if (databases_[d].StartsWith("x") && GetDataTableColumn(d, 3).Any(address => address.StartsWith("63")))
                    found = true;
            }
            ToolStripMenuItem_Enabled(menuStrip2, cteniZalohyToolStripMenuItem, found);
        }
    }
}
