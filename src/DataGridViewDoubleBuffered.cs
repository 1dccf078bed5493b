using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// The table's grid, double buffered so frequent value updates do not flicker.
    /// </summary>
    public class DataGridViewDoubleBuffered : DataGridView
    {
        public DataGridViewDoubleBuffered()
        {
            DoubleBuffered = true;
        }
    }
}
