/*
 * A DataGridView button cell with an on/off switch. When on, painting and mouse-down go to the
 * base button cell unchanged. When off, the cell paints its own flat grey button and skips the
 * base mouse-down handling. Setting Enabled invalidates the cell so the change shows at once, and
 * Clone carries the flag over to the copies the grid makes of a column's template cell.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Button cell that can be disabled: then it is drawn flat and grey and ignores clicks.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        private bool enabled = true;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                // Only a cell that sits in a grid at a real row has anything on screen to redraw;
                // a template or shared cell has RowIndex -1 and is skipped.
                if (DataGridView != null && RowIndex >= 0) DataGridView.InvalidateCell(this);
            }
        }

        public override object Clone()
        {
            // base.Clone copies only the base cell's state, so without the next line every clone
            // of a disabled template would come out enabled.
            DataGridViewDisableButtonCell cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.enabled = enabled;
            return cell;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (enabled) base.OnMouseDown(e);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (enabled)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            // The disabled path draws everything itself, in order: the cell background in the
            // style's back colour, then the border, then the button over them.
            using (SolidBrush background = new SolidBrush(cellStyle.BackColor))
            {
                graphics.FillRectangle(background, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            // The button is inset 2 pixels on each side; a 100 x 22 cell at (0,0) gives a button
            // at (2,2) of 95 x 17, and DrawRectangle draws one pixel beyond that size, so the
            // outline ends at x 97, y 19.
            Rectangle button = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, cellBounds.Width - 5, cellBounds.Height - 5);
            graphics.FillRectangle(SystemBrushes.Control, button);
            graphics.DrawRectangle(SystemPens.ControlDark, button);
            // A formatted value that is not a string, or is empty, leaves the grey button without
            // a caption.
            string text = formattedValue as string;
            if (!string.IsNullOrEmpty(text))
            {
                TextRenderer.DrawText(graphics, text, cellStyle.Font, button, SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }
    }
}
