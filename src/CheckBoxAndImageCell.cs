using System.Drawing;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Bit cell of "G" rows: a bar painted with brush and the check box at the right edge, where
    /// Form_Table's mouse handler looks for it (the last 16 px of the cell).
    /// </summary>
    public class CheckBoxAndImageCell : DataGridViewCheckBoxCell
    {
        private Brush bar = Brushes.LightGray;

        public Brush brush
        {
            get { return bar; }
            set
            {
                bar = value;
                if (DataGridView != null && RowIndex >= 0) DataGridView.InvalidateCell(this);
            }
        }

        public override object Clone()
        {
            CheckBoxAndImageCell cell = (CheckBoxAndImageCell)base.Clone();
            cell.bar = bar;
            return cell;
        }

        // Form_Table's mouse handler toggles the value itself; the base toggle would undo it.
        protected override void OnContentClick(DataGridViewCellEventArgs e)
        {
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            bool selected = (elementState & DataGridViewElementStates.Selected) != 0;
            using (SolidBrush background = new SolidBrush(selected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
            {
                graphics.FillRectangle(background, cellBounds);
            }
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            const int size = 14;
            Rectangle box = new Rectangle(cellBounds.Right - size - 2, cellBounds.Y + (cellBounds.Height - size) / 2, size, size);
            int barHeight = System.Math.Max(4, cellBounds.Height / 3);
            Rectangle barRect = new Rectangle(cellBounds.X + 3, cellBounds.Y + (cellBounds.Height - barHeight) / 2,
                box.X - cellBounds.X - 8, barHeight);
            if (barRect.Width > 0) graphics.FillRectangle(bar, barRect);

            ButtonState state = value is bool && (bool)value ? ButtonState.Checked : ButtonState.Normal;
            if (FlatStyle == FlatStyle.Flat) state |= ButtonState.Flat;
            ControlPaint.DrawCheckBox(graphics, box, state);
        }
    }
}
