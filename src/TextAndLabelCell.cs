/*
 * The value cell of "V" rows. The normal value is drawn by the base cell over a background taken
 * from a status brush, and an optional label is drawn at the left edge. Both setters go through
 * Repaint, which redraws the cell only when it belongs to a grid at a real row. Clone copies the
 * label and the brush so that cells made from a template keep both.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Value cell of "V" rows: the value as usual, a label at the left edge and the background
    /// painted with a status brush.
    /// </summary>
    public class TextAndLabelCell : DataGridViewTextBoxCell
    {
        private string label = "";
        /// <summary>
        /// White is the background until a status brush is set.
        /// </summary>
        private Brush back = Brushes.White;

        public string labelText
        {
            get { return label; }
            set
            {
                label = value;
                Repaint();
            }
        }

        public Brush brush
        {
            get { return back; }
            set
            {
                back = value;
                Repaint();
            }
        }

        private void Repaint()
        {
            if (DataGridView != null && RowIndex >= 0) DataGridView.InvalidateCell(this);
        }

        public override object Clone()
        {
            TextAndLabelCell cell = (TextAndLabelCell)base.Clone();
            cell.label = label;
            // The brush is shared by reference, not duplicated, just like Brushes.White itself.
            cell.back = back;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // The brush colour becomes the cell's background; the value is drawn by the base cell.
            DataGridViewCellStyle style = new DataGridViewCellStyle(cellStyle);
            // Only a SolidBrush has a single colour; any other brush leaves the style's own back
            // colour in place.
            SolidBrush solid = back as SolidBrush;
            if (solid != null) style.BackColor = solid.Color;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                style, advancedBorderStyle, paintParts);

            // With no label the cell looks like the base cell with a tinted background.
            if (string.IsNullOrEmpty(label)) return;
            // A selected cell uses the selection fore colour, the same colour the base cell uses
            // for the value text.
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            // The label is inset 3 pixels from each side; a cell 80 wide at x 10 gives a text box
            // from x 13 that is 74 wide, one pixel shorter than the cell.
            Rectangle inner = new Rectangle(cellBounds.X + 3, cellBounds.Y, cellBounds.Width - 6, cellBounds.Height - 1);
            TextRenderer.DrawText(graphics, label, style.Font, inner, selected ? style.SelectionForeColor : style.ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }
}
