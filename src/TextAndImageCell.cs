/*
 * A text cell that also draws an image at its left edge, on top of the normal text painting.
 * Setting Image invalidates the cell so the change shows at once, and Clone gives each copy of the
 * template the same image. The image is centred vertically and clipped to an inset of the cell, so
 * a large image never spills into the cells next to it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Text cell that also draws an image at its left edge (the progress bar of "SG" rows).
    /// </summary>
    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        private Image image;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                // Same rule as in the other custom cells: only a cell that sits in a grid at a
                // real row is repainted.
                if (DataGridView != null && RowIndex >= 0) DataGridView.InvalidateCell(this);
            }
        }

        public override object Clone()
        {
            TextAndImageCell cell = (TextAndImageCell)base.Clone();
            // Only the reference is copied, so every clone shares one Image object.
            cell.image = image;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // The base cell paints first, so the image lands on top of the background and the
            // text.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);
            if (image == null) return;

            // The image is centred vertically and cut to the cell.
            Rectangle inner = new Rectangle(cellBounds.X + 2, cellBounds.Y + 1, cellBounds.Width - 4, cellBounds.Height - 2);
            // For a cell 22 high and an image 16 high the image starts 3 pixels down; an image
            // taller than the cell gets a negative offset and is cut by the clip.
            Rectangle dest = new Rectangle(inner.X, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
            // Saving and restoring the graphics state keeps the narrowed clip from affecting
            // whatever the grid paints next.
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            graphics.SetClip(inner, System.Drawing.Drawing2D.CombineMode.Intersect);
            graphics.DrawImage(image, dest);
            graphics.Restore(state);
        }
    }
}
