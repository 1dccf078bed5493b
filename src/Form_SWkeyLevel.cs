using System;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Picks the level (0 User, 1 Service, 2 Admin, 3 TORDAREX) whose rights a new SW key takes.
    /// OK stores it in Program.main.SWkeyLevel and sets levelDialogResultOK; any other close
    /// leaves levelDialogResultOK false.
    /// </summary>
    public partial class Form_SWkeyLevel : Form
    {
        public Form_SWkeyLevel()
        {
            InitializeComponent();
        }

        private void Form_SWkeyLevel_Load(object sender, EventArgs e)
        {
            Program.main.levelDialogResultOK = false;
            comboBox_level.SelectedIndex = Program.main.SWkeyLevel;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            Program.main.SWkeyLevel = comboBox_level.SelectedIndex;
            Program.main.levelDialogResultOK = true;
            Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            Program.main.levelDialogResultOK = false;
            Close();
        }
    }
}
