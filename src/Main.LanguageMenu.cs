/*
 * Handles the five language entries of the main form's menu. Each handler stores a language code
 * in the application settings and saves it, then marks its own menu item with the OK image and
 * clears the image on the other four. It then calls setLanguage with the stored code, rebuilds the
 * menu items, calls findStateCMD, refreshes the mode button text when button_state is 1, and
 * retitles each window held in Form_table from databases. The five handlers differ only in the
 * code they store and the item they mark.
 */
using System;
using System.Drawing;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace FenviRa
{
    public partial class Main : Form
    {
        private void českyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The code is written to the settings before setLanguage reads it back, so setLanguage
            // receives the new code and the choice is saved for later runs.
            Properties.Settings.Default.Language = "CZ";
            Properties.Settings.Default.Save();

            // Only one item carries the OK image, so the menu shows a single selected language.
            českyToolStripMenuItem.Image = Properties.Resources.OK;
            englishToolStripMenuItem.Image = null;
            deutscheToolStripMenuItem.Image = null;
            polskieToolStripMenuItem.Image = null;
            русскийToolStripMenuItem.Image = null;
            setLanguage(Properties.Settings.Default.Language);
            BuildMenuItems();
            findStateCMD();
            // labels[44] is read after setLanguage has run, so the button text comes from the
            // labels as they stand after the switch; when button_state is not 1 the button keeps
            // its current text.
            if (button_state == 1)
                Button_text(button_mode, labels[44]);
            // Form_table and databases are read with the same index, so databases must have at
            // least as many entries as Form_table. Null slots are skipped; for example, with slots
            // 0 and 2 filled, only those two windows are retitled.
            for (int c = 0; c < Form_table.Length; c++)
            {
                if (Form_table[c] != null)
                    Form_table[c].Text = databases[c];
            }
        }

        /// <summary>
        /// Same steps as the Czech handler, storing "EN".
        /// </summary>
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.Language = "EN";
            Properties.Settings.Default.Save();

            českyToolStripMenuItem.Image = null;
            englishToolStripMenuItem.Image = Properties.Resources.OK;
            deutscheToolStripMenuItem.Image = null;
            polskieToolStripMenuItem.Image = null;
            русскийToolStripMenuItem.Image = null;
            setLanguage(Properties.Settings.Default.Language);
            BuildMenuItems();
            findStateCMD();
            if (button_state == 1)
                Button_text(button_mode, labels[44]);
            for (int c = 0; c < Form_table.Length; c++)
            {
                if (Form_table[c] != null)
                    Form_table[c].Text = databases[c];
            }
        }

        /// <summary>
        /// Same steps, storing "DE".
        /// </summary>
        private void deutscheToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.Language = "DE";
            Properties.Settings.Default.Save();

            českyToolStripMenuItem.Image = null;
            englishToolStripMenuItem.Image = null;
            deutscheToolStripMenuItem.Image = Properties.Resources.OK;
            polskieToolStripMenuItem.Image = null;
            русскийToolStripMenuItem.Image = null;
            setLanguage(Properties.Settings.Default.Language);
            BuildMenuItems();
            findStateCMD();
            if (button_state == 1)
                Button_text(button_mode, labels[44]);
            for (int c = 0; c < Form_table.Length; c++)
            {
                if (Form_table[c] != null)
                    Form_table[c].Text = databases[c];
            }
        }

        /// <summary>
        /// Same steps, storing "PL".
        /// </summary>
        private void polskieToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.Language = "PL";
            Properties.Settings.Default.Save();

            českyToolStripMenuItem.Image = null;
            englishToolStripMenuItem.Image = null;
            deutscheToolStripMenuItem.Image = null;
            polskieToolStripMenuItem.Image = Properties.Resources.OK;
            русскийToolStripMenuItem.Image = null;
            setLanguage(Properties.Settings.Default.Language);
            BuildMenuItems();
            findStateCMD();
            if (button_state == 1)
                Button_text(button_mode, labels[44]);
            for (int c = 0; c < Form_table.Length; c++)
            {
                if (Form_table[c] != null)
                    Form_table[c].Text = databases[c];
            }
        }

        /// <summary>
        /// Same steps, storing "RJ" as the language code passed to setLanguage.
        /// </summary>
        private void русскийToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.Language = "RJ";
            Properties.Settings.Default.Save();

            českyToolStripMenuItem.Image = null;
            englishToolStripMenuItem.Image = null;
            deutscheToolStripMenuItem.Image = null;
            polskieToolStripMenuItem.Image = null;
            русскийToolStripMenuItem.Image = Properties.Resources.OK;
            setLanguage(Properties.Settings.Default.Language);
            BuildMenuItems();
            findStateCMD();
            if (button_state == 1)
                Button_text(button_mode, labels[44]);
            for (int c = 0; c < Form_table.Length; c++)
            {
                if (Form_table[c] != null)
                    Form_table[c].Text = databases[c];
            }
        }
    }
}
