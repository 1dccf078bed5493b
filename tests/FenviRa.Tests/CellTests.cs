/*
 * Tests, through the shared "App" fixture, how Form_Table's grid builds, shows and edits its cells
 * after the sample parameter file is loaded. Each test loads App.Par and opens a view. Grid work
 * runs inside app.Ui. Private handlers and fields are reached by reflection through App.Call,
 * App.Get and the Hidden flags. Questions the form raises are answered with app.Answer or
 * collected with app.AnswerAll. Several tests lower App.Main.user or change settings, so the
 * constructor saves the user level and Dispose restores it after the DatabaseTests helper is
 * disposed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FenviRa.Tests
{
    /// <summary>The grid cells as Form_Table fills them from the sample .par, offline.</summary>
    [Collection("App")]
    public class CellTests : IDisposable
    {
        readonly App app;
        readonly DatabaseTests db;
        /// <summary>
        /// Read when the test class is built, before any test lowers the level, so that Dispose can
        /// put the same level back.
        /// </summary>
        readonly int user = App.Main.user;

        public CellTests(App app) { this.app = app; db = new DatabaseTests(app); }

        /// <summary>
        /// The database helper is disposed first; the user level is then restored inside app.Ui,
        /// like every other change to App.Main.
        /// </summary>
        public void Dispose() { db.Dispose(); app.Ui(() => App.Main.user = user); }

        /// <summary>
        /// Private instance members, which the tests reach by reflection: ProcessCmdKey on the form
        /// and OnKeyUp on the grid.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Enters a number in a row's NumericUpDown and presses Enter: the form ends the edit on
        /// the key press and the grid gets the key release. Returns the question asked, if any.
        /// </summary>
        internal static string Type(App app, string name, int row, decimal value, DialogResult answer = DialogResult.None)
        {
            Form_Table table = DatabaseTests.Table(app, name);
            DataGridView grid = table.dataGridView1;
            app.Ui(() =>
            {
                Edit(grid, row);
                NumericUpDownEditingControl editor = (NumericUpDownEditingControl)grid.EditingControl;
                // Typed keys reach the editor, not the grid.
                Assert.True(editor.Focused);
                editor.Value = value;
                // An empty Message is enough, because the form's override is called with Enter as
                // the key data.
                typeof(Form_Table).GetMethod("ProcessCmdKey", Hidden).Invoke(table, new object[] { new Message(), Keys.Enter });
            });
            // The key release is posted with BeginInvoke instead of being run inside app.Ui. Any
            // question it brings up then stays on the UI thread, while this method goes on to
            // answer it.
            App.Main.BeginInvoke(new Action(() => typeof(DataGridView).GetMethod("OnKeyUp", Hidden).Invoke(grid, new object[] { new KeyEventArgs(Keys.Enter) })));
            if (answer != DialogResult.None) return app.Answer(answer);
            // One empty round through app.Ui comes after the posted key release. AnswerAll then
            // collects whatever was asked within 500 ms. SingleOrDefault gives null when nothing
            // was asked and throws when more than one question came.
            app.Ui(() => { });
            return app.AnswerAll(500).SingleOrDefault();
        }

        /// <summary>Makes a value cell current and opens its editor, as a click on it does.</summary>
        static void Edit(DataGridView grid, int row)
        {
            grid.CurrentCell = grid[1, row];
            // Setting CurrentCell may already open the editor, depending on the grid's edit mode,
            // so BeginEdit runs only when none is open. Passing false leaves the text unselected.
            if (grid.EditingControl == null) grid.BeginEdit(false);
        }

        Form_Table Open(string table)
        {
            // The sample file is loaded again for every view opened, so each test starts from the
            // same values.
            DatabaseTests.Load(app, App.Par);
            app.View(table);
            return DatabaseTests.Table(app, table);
        }

        [Fact]
        public void EachControlTypeIsFilledAsTheCallersExpect()
        {
            Form_Table settings = Open("xNastaveni");
            app.Ui(() =>
            {
                DataGridView grid = settings.dataGridView1;
                // A cell put in place replaces the one there: every row keeps its eight columns.
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(8, r.Cells.Count));
                Assert.IsType<NumericUpDownCell>(grid[1, 0]);
                Assert.Equal("400.0", DatabaseTests.Shown(settings, 0));
                Assert.Equal("20.00", DatabaseTests.Shown(settings, 4));
                Edit(grid, 0);
                NumericUpDownEditingControl editor = (NumericUpDownEditingControl)grid.EditingControl;
                Assert.Equal(1, editor.DecimalPlaces);
                Assert.Equal(400.0m, editor.Value);
                // Moving to the name column ends the edit, so the cells below are read as cells
                // and not through an open editor.
                grid.CurrentCell = grid[0, 0];

                DataGridViewComboBoxCell combo = Assert.IsType<DataGridViewComboBoxCell>(grid[1, 1]);
                Assert.Equal(new object[] { "Voltage", "Current", "Power factor" }, combo.Items.Cast<object>());
                Assert.Equal("Current", combo.Value);
                Assert.Equal(true, Assert.IsType<DataGridViewCheckBoxCell>(grid[1, 2]).Value);
                Assert.Equal(false, Assert.IsType<DataGridViewCheckBoxCell>(grid[1, 3]).Value);
            });

            Form_Table measured = Open("xMereni");
            app.Ui(() =>
            {
                DataGridView grid = measured.dataGridView1;
                Assert.IsType<TextAndImageCell>(grid[1, 3]);
                Assert.Equal("65.0", DatabaseTests.Shown(measured, 3));
                Assert.Equal(true, Assert.IsType<CheckBoxAndImageCell>(grid[1, 4]).Value);
                TextAndLabelCell power = Assert.IsType<TextAndLabelCell>(grid[1, 9]);
                // The power row shows its value as a formatted "200" in a text-and-label cell.
                Assert.Equal("200", power.FormattedValue);
                DataGridViewDisableButtonCell reset = Assert.IsType<DataGridViewDisableButtonCell>(grid[1, 11]);
                Assert.True(reset.Enabled);
                Assert.Equal("Reset", reset.Value);
            });
        }

        [Fact]
        public void NumberTypedIntoTheEditorIsSentAsTheRawValue()
        {
            App.Setting("ConfirmChange", false);
            DatabaseTests.Load(app, App.Par);
            // The current limit is editable from level 1 (Service) up, as a key would give.
            app.Ui(() => App.Main.user = 1);
            app.View("xNastaveni");
            // With ConfirmChange off, a null result shows that the edit asked no question.
            Assert.Null(Type(app, "xNastaveni", 4, 25.5m));
            // 25.50 A / 0.01 = 2550 = 09F6, the status kept.
            Assert.Contains("6304010009F6", DatabaseTests.Field<string[]>("loadData"));
            app.Ui(() =>
            {
                Form_Table table = DatabaseTests.Table(app, "xNastaveni");
                Assert.Equal("25.50", DatabaseTests.Shown(table, 4));
                Assert.Equal(Color.DodgerBlue, table.dataGridView1[1, 4].Style.ForeColor);
            });
            // After a file that fails to load there are no parameters: a confirmed change changes nothing.
            string header = Path.GetTempFileName();
            // Only the first five lines of the sample are kept; the loader reports that as a
            // corrupted file.
            File.WriteAllLines(header, File.ReadLines(App.Par).Take(5));
            Assert.Equal(new[] { "The file is corrupted!" }, DatabaseTests.Load(app, header));
            File.Delete(header);
            App.Setting("ConfirmChange", true);
            app.View("xNastaveni");
            DeviceTests.Type(app, "xNastaveni", 4, "30");
            Assert.Equal("Change value?", app.Answer(DialogResult.Yes));
            // After Yes, no further question comes within 500 ms. The value is then sent nowhere,
            // because no parameters are loaded.
            Assert.Empty(app.AnswerAll(500));
        }

        [Fact]
        public void OffsetIsTakenOffBeforeTheNumberIsScaledToTheRawValue()
        {
            App.Setting("ConfirmChange", false);
            DatabaseTests.Load(app, App.Par);
            app.Ui(() => App.Main.user = 1);
            app.View("xNastaveni");
            // The current limit as if its database row had an offset of 5 A: shown as raw × 0.01 + 5.
            app.Ui(() => ((float[])App.Get(DatabaseTests.Table(app, "xNastaveni"), "offset"))[4] = 5);
            Assert.Null(Type(app, "xNastaveni", 4, 25.5m));
            // (25.50 A - 5 A) / 0.01 = 2050 = 0802, shown back as the number typed.
            Assert.Contains("630401000802", DatabaseTests.Field<string[]>("loadData"));
            Assert.Equal("25.50", app.Ui(() => DatabaseTests.Shown(DatabaseTests.Table(app, "xNastaveni"), 4)));
        }

        [Fact]
        public void StoredValueOfABitRowTicksTheBoxesWhoseMaskItSets()
        {
            Form_Table measured = Open("xMereni");
            app.Ui(() =>
            {
                DataGridView grid = measured.dataGridView1;
                // Excitation on (mask 1) and breaker closed (mask 2) share one word; 0001 sets the first.
                App.Call(measured, "addZalohaCell", 4, 6, "0001");
                App.Call(measured, "addZalohaCell", 5, 7, "0001");
                Assert.Equal(true, Assert.IsType<CheckBoxAndImageCell>(grid[6, 4]).Value);
                Assert.Equal(false, Assert.IsType<CheckBoxAndImageCell>(grid[7, 5]).Value);
            });
        }

        [Fact]
        public void ComboValueNotInTheListIsAddedToTheCellsItems()
        {
            Form_Table settings = Open("xNastaveni");
            app.Ui(() =>
            {
                DataGridView grid = settings.dataGridView1;
                DataGridViewComboBoxCell combo = (DataGridViewComboBoxCell)grid[1, 1];
                combo.Value = "???  7";
                // The error the grid raises on formatting such a value.
                App.Call(settings, "dataGridView1_DataError", grid, new DataGridViewDataErrorEventArgs(
                    new ArgumentException("DataGridViewComboBoxCell value is not valid."), 1, 1, DataGridViewDataErrorContexts.Formatting));
                Assert.Contains("???  7", combo.Items.Cast<object>());
            });
        }

        [Fact]
        public void ButtonIsGreyUnlessFFFFAndADisabledOneIgnoresAClick()
        {
            App.Setting("ConfirmChange", true);
            Form_Table table = Open("xMereni");
            DataGridView grid = table.dataGridView1;
            Action click = () =>
            {
                Rectangle cell = grid.GetCellDisplayRectangle(1, 11, false);
                // The press lands in the middle of the button cell in row 11, as a left click
                // there would.
                App.Call(table, "dataGridView1_CellMouseDown", grid,
                    new DataGridViewCellMouseEventArgs(1, 11, cell.Width / 2, cell.Height / 2, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
            };
            app.Ui(() =>
            {
                App.Call(table, "insertButton", 11, "0000");
                Assert.False(((DataGridViewDisableButtonCell)grid[1, 11]).Enabled);
                click();
            });
            // A disabled button raises no question within 500 ms.
            Assert.Empty(app.AnswerAll(500));

            app.Ui(() =>
            {
                App.Call(table, "insertButton", 11, "FFFF");
                Assert.True(((DataGridViewDisableButtonCell)grid[1, 11]).Enabled);
            });
            // Posted rather than run through app.Ui, so the confirmation it opens can be answered
            // from here. No leaves the value unchanged.
            App.Main.BeginInvoke(click);
            Assert.Equal("Change value?", app.Answer(DialogResult.No));
        }
    }
}
