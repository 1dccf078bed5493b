using System;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Program name and version; OK closes it.
    /// </summary>
    public partial class Form_About : Form
    {
        public Form_About()
        {
            InitializeComponent();
            label_version.Text = "Version " + Application.ProductVersion;
        }
    }
}
