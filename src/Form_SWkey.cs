using System;
using System.Globalization;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Asks for the validity date and the *.swk file of a new SW key, then has Main write it.
    /// </summary>
    public partial class Form_SWkey : Form
    {
        public Form_SWkey()
        {
            InitializeComponent();
        }

        private void Form_SWkey_Load(object sender, EventArgs e)
        {
            dateTimePicker_validity.Value = DateTime.Today;
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            if (saveFileDialog_SWkey.ShowDialog() == DialogResult.OK)
            {
                // The key stores its validity as "yyyyMMdd"; loadSWkey parses it the same way.
                Program.main.saveSWkey(saveFileDialog_SWkey.FileName, dateTimePicker_validity.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                Close();
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
