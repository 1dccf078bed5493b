using System.Drawing;

using System.Drawing.Imaging;
using System.Management;


using System.Drawing.Drawing2D;
using System.Xml.Serialization;

using System.Windows.Forms;

namespace FenviRa
{
    public partial class Main : Form
    {
        #region DELEGATES
        /// <summary>
        /// Each signature takes its target as the first parameter, so one callback type serves
        /// every control of that kind. A WinForms control may only be changed on the thread that
        /// created its handle.
        /// </summary>
        delegate void ButtonColorCallback(Button b, Color color);
        delegate void ButtonTextCallback(Button b, string text);
        delegate void ButtonVisibleCallback(Button b, bool visible);
        delegate void DataGridViewColumnWidthCallback(DataGridView dgv, int col, int w);
        delegate void FormBorderStyleCallback(Form f, FormBorderStyle bs);
        delegate void FormBringToFrontCallback(Form f);
        delegate void FormCloseCallback(Form f);
        delegate void FormDockCallback(Form f, DockStyle ds);
        delegate void FormEnabledCallback(Form f, bool state);
        delegate void FormSetLocationCallback(Form f, Point p);
        delegate void FormSetSizeCallback(Form f, Size s);
        delegate void FormShowCallback(Form f);
        delegate void FormWindowStateCallback(Form f, FormWindowState ws);
        delegate void PanelAddFormCallback(Panel p, Form f);
        delegate void SetProgressBarValueCallback(ProgressBar pb, int value);
        delegate void TabControlAddTabPageCallback(TabControl tc, TabPage tp);
        delegate void TabControlSendToBackCallback(TabControl tc);
        delegate void TabPageAddControlCallback(TabPage tp, Form f);
        delegate void TextBoxCallback(TextBox tb, string text);
        /// <summary>
        /// ToolStripMenuItem and ToolStripStatusLabel are not controls and have no Invoke, so these
        /// signatures also carry the owning MenuStrip or StatusStrip, which can marshal the call.
        /// </summary>
        delegate void ToolStripMenuItemClearCallback(MenuStrip ms, ToolStripMenuItem tsmi);
        delegate void ToolStripMenuItemEnableCallback(MenuStrip ms, ToolStripMenuItem tsmi, bool state);
        delegate void ToolStripMenuItemImageCallback(MenuStrip ms, ToolStripMenuItem tsmi, int index, Image i);
        delegate void ToolStripStatusImageCallback(StatusStrip ss, ToolStripStatusLabel tssl, Image img);
        delegate void ToolStripStatusLabelCallback(StatusStrip ss, ToolStripStatusLabel tssl, string text);
        delegate void ToolstripMenuItemsCallback(MenuStrip ms, ToolStripMenuItem tsmi, ToolStripMenuItem[] items);
        #endregion
    }
}
