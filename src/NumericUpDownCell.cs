using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenviRa
{
    /// <summary>
    /// Number cell of "S" rows, edited with a NumericUpDown. decimalPlaces and increment set the
    /// editor's format and step; the cell shows its value through Style.Format.
    /// </summary>
    public class NumericUpDownCell : DataGridViewTextBoxCell
    {
        public int decimalPlaces = 0;
        public decimal increment = 1;

        public override Type EditType
        {
            get { return typeof(NumericUpDownEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(decimal); }
        }

        public override object Clone()
        {
            NumericUpDownCell cell = (NumericUpDownCell)base.Clone();
            cell.decimalPlaces = decimalPlaces;
            cell.increment = increment;
            return cell;
        }

        // The base is not called: Mono's text box cell would put its own text box in place of the
        // editor.
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            NumericUpDownEditingControl nud = DataGridView.EditingControl as NumericUpDownEditingControl;
            if (nud == null) return;
            nud.DecimalPlaces = decimalPlaces;
            nud.Increment = increment;
            nud.SetValue(Value);
        }
    }

    /// <summary>
    /// The NumericUpDown that edits a NumericUpDownCell. Form_Table hooks its Leave and
    /// ValueChanged events and reads Value after Enter has ended the edit.
    /// </summary>
    public class NumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        private bool valueChanged;
        /// <summary>
        /// True while the cell's value is loaded, which is not a user change.
        /// </summary>
        private bool loading;

        public NumericUpDownEditingControl()
        {
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
        }

        /// <summary>
        /// Shows a cell value (any number or numeric text), rounded to the shown decimals.
        /// </summary>
        public void SetValue(object value)
        {
            loading = true;
            try
            {
                decimal rounded = Math.Round(Convert.ToDecimal(value), DecimalPlaces);
                Value = Math.Max(Minimum, Math.Min(Maximum, rounded));
            }
            catch (Exception)
            {
            }
            finally
            {
                loading = false;
            }
        }

        private void UserChanged()
        {
            if (loading) return;
            valueChanged = true;
            if (EditingControlDataGridView != null) EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            UserChanged();
            base.OnValueChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            UserChanged();
            base.OnTextChanged(e);
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
            set
            {
                decimal parsed;
                if (value != null && decimal.TryParse(value.ToString(), out parsed)) SetValue(parsed);
            }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            ForeColor = dataGridViewCellStyle.ForeColor;
            BackColor = Color.FromArgb(255, dataGridViewCellStyle.BackColor);
            switch (dataGridViewCellStyle.Alignment)
            {
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    TextAlign = HorizontalAlignment.Center;
                    break;
                case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    TextAlign = HorizontalAlignment.Right;
                    break;
                default:
                    TextAlign = HorizontalAlignment.Left;
                    break;
            }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // The editor keeps the keys that move the caret or step the value.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                case Keys.Back:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        /// <summary>
        /// Reading Value first takes over any typed text, so the grid commits what was typed.
        /// </summary>
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Value.ToString("F" + DecimalPlaces);
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll) Select(0, Text.Length);
            // Typing goes into the editor, as on .NET: Mono keeps the focus on the grid, whose
            // KeyUp would then answer the first typed key instead of Enter (Form_Table).
            Focus();
        }
    }
}
