using System;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Modal progress of an upload or save. Main fills Text and progressBar before ShowDialog;
    /// DataRX closes it through Form_Close, and the same instance is shown again next time.
    /// </summary>
    public partial class Form_ProgressBar : Form
    {
        /// <summary>
        /// True from Load until FormClosed, i.e. while the dialog is shown.
        /// </summary>
        public bool IsOpen;

        public Form_ProgressBar()
        {
            InitializeComponent();
        }

        private void Form_ProgressBar_Load(object sender, EventArgs e)
        {
            IsOpen = true;
        }

        private void Form_ProgressBar_FormClosed(object sender, FormClosedEventArgs e)
        {
            IsOpen = false;
        }
    }
}
