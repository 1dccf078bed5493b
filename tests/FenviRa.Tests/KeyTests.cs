using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    [Collection("App")]
    public class KeyTests
    {
        readonly App app;
        public KeyTests(App app) { this.app = app; }

        static object M(string name) { return App.Get(App.Main, name); }

        [Fact]
        public void Explore()
        {
            using (Device device = new Device())
            {
                object bt = M("BluetoothConnection");
                app.Ui(() => App.Call(bt, "button_scanBT_Click", null, EventArgs.Empty));
                ComboBox list = (ComboBox)App.Get(bt, "comboBox_BTdevices");
                App.Until(() => app.Ui(() => list.Items.Count) > 0);
                app.Ui(() => { list.SelectedIndex = 0; App.Call(bt, "button_connectBT_Click", null, EventArgs.Empty); });
                App.Until(() => !M("CUnumber").Equals(""));
                Console.WriteLine("CU=" + M("CUnumber") + " db=" + app.Ui(() => ((ToolStripItem)M("toolStripStatusLabelDatabaseVersion")).Text) + " uuid=" + app.Ui(() => App.Main.getUUID()));
                Console.WriteLine("texts: " + string.Join("|", app.AnswerAll(1000)));
                app.Ui(() => App.Call(bt, "button_connectBT_Click", null, EventArgs.Empty));
                App.Until(() => App.Main.com_protocol == 0);
                Console.WriteLine("texts: " + string.Join("|", app.AnswerAll(1000)));
            }
        }
    }
}
