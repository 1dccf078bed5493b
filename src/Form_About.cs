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
            // The SDK appends "+<commit>" to the product version; the program shows the version itself.
            label_version.Text = "Version " + Application.ProductVersion.Split('+')[0];
        }
    }
}
