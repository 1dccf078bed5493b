using System;
using System.Windows.Forms;

namespace FenviRa
{
    static class Program
    {
        /// <summary>
        /// The main form; every other form reaches it through this field.
        /// </summary>
        public static Main main;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            main = new Main();
            Application.Run(main);
        }
    }
}
