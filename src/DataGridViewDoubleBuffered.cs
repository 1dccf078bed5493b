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

        /// <summary>
        /// Setting a cell replaces the one in its place, as on .NET. Mono's cell collection
        /// inserts it instead, which moves the rest of the row one column to the right.
        /// </summary>
        public new DataGridViewCell this[int columnIndex, int rowIndex]
        {
            get { return base[columnIndex, rowIndex]; }
            set
            {
                Rows[rowIndex].Cells.RemoveAt(columnIndex);
                Rows[rowIndex].Cells.Insert(columnIndex, value);
            }
        }
    }
}
