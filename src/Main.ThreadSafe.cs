/*
 * Partial of the main form that holds the window-layout menu handlers, a set of helpers that run
 * one control operation on the UI thread, lookups over the DBs tables, and the handlers that save
 * and load parameter files. Each helper checks InvokeRequired and, when called from another
 * thread, calls itself again through Main's Invoke, so the real work always runs on the thread
 * that owns the handles. Every exception inside a helper is swallowed, so a failed call does
 * nothing. The table lookups pick rows by the id in column 15 and store what they find in shared
 * fields such as TimerTimeout.Interval, setMode_read, cmd and param_crc_sid. Saving starts in a
 * menu or toolbar handler that checks CUnumber, load_CU_number, loadData and com_protocol before
 * showing the save dialog. The FileOk handler then closes all child forms and either writes the
 * loaded data straight to the file or collects unique read commands and opens the progress dialog
 * with saveParamsReq set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;


namespace FenviRa
{
    public partial class Main : System.Windows.Forms.Form
    {
        // *************************************************************************** //
        #region --> Tabulky ovladacu

        private void horizontalyToolStripMenuItem_Click(System.Object sender, System.EventArgs e)
        {
            // Works as a toggle. If horizontal tiling is already active, a second click restores
            // the view through set_view, clears the flag and removes the button highlight.
            // Otherwise horizontal tiling is applied and this button becomes the only highlighted
            // layout button.
            if (HorizontalEN)
            {
                set_view();
                HorizontalEN = false;
                toolStripMenuItem_shortcut_horizontal.BackColor = SystemColors.Control;
            }
            else
            {
                // SaveSettingsEN is false only while horizontal() runs and is set back to true
                // right after, so any code that reads the flag during the layout sees it as false.
                SaveSettingsEN = false;
                horizontal();
                SaveSettingsEN = true;
                // Exactly one layout flag is set here, so the flags stay exclusive and the next
                // click on this item takes the restore branch above.
                CascadeEN = false;
                HorizontalEN = true;
                VerticalEN = false;
                // GradientActiveCaption marks the active layout. The other three shortcut buttons,
                // including the tab-control one, are reset to Control so only one looks pressed.
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
                toolStripMenuItem_shortcut_cascade.BackColor = System.Drawing.SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
                toolStripMenuItem_shortcut_tabControl.BackColor = System.Drawing.SystemColors.Control;
            }
        }
        /// <summary>
        /// Mirror of the horizontal handler with vertical() and VerticalEN: a second click restores
        /// through set_view, and a first click applies vertical tiling, sets only VerticalEN and
        /// highlights only the vertical button.
        /// </summary>
        private void tileVerticallyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (VerticalEN)
            {
                set_view();
                VerticalEN = false;
                toolStripMenuItem_shortcut_vertical.BackColor = SystemColors.Control;
            }
            else
            {
                // As in the horizontal handler, SaveSettingsEN is held false only for the duration
                // of vertical().
                SaveSettingsEN = false;
                vertical();
                SaveSettingsEN = true;
                CascadeEN = false;
                HorizontalEN = false;
                VerticalEN = true;
                toolStripMenuItem_shortcut_vertical.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
                toolStripMenuItem_shortcut_cascade.BackColor = System.Drawing.SystemColors.Control;
                toolStripMenuItem_shortcut_horizontal.BackColor = System.Drawing.SystemColors.Control;
                toolStripMenuItem_shortcut_tabControl.BackColor = System.Drawing.SystemColors.Control;
            }
        }
        /// <summary>
        /// Minimizes every non-null entry of Form_table, but skips forms whose border style is
        /// None. Those keep their current window state.
        /// </summary>
        private void minimizeAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < Form_table.Length; i++)
            {
                if ((Form_table[i] != null) && (Form_table[i].FormBorderStyle != System.Windows.Forms.FormBorderStyle.None))
                    Form_table[i].WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
            // After the loop, tabControl_Containter is moved to the back of its parent's z-order.
            tabControl_Containter.SendToBack();

        }
        private void arrangeMinimalizedToolStripMenuItem_Click(object sender, System.EventArgs e)
        {

            // The arranging is done entirely by autosize; this handler adds nothing else.
            autosize();
        }
        /// <summary>
        /// Closes each non-null form in Form_table directly, not through Form_Close, so this must
        /// be called on the UI thread, which a menu click always is. Afterwards every tab page of
        /// the container is removed.
        /// </summary>
        private void closeAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                    Form_table[i].Close();
            }
            tabControl_Containter.TabPages.Clear();
        }

        /// <summary>
        /// Delegate whose signature matches Form_Close, so the method can queue itself through
        /// Invoke.
        /// </summary>
        private delegate void FormCloseCallback(Form f);
        private void Form_Close(Form f)
        {
            try
            {
                // The thread check is made on f, but the call is marshalled through Main's Invoke.
                // That call is synchronous, so a worker thread waits here until the form has
                // closed.
                if (f.InvokeRequired)
                {
                    FormCloseCallback d = new FormCloseCallback(Form_Close);
                    Invoke(d, new object[] { f });
                }
                else
                {
                    // While a dialog is shown (a file dialog's FileOk), Mono disables every open
                    // form, child windows and the main form too, and ignores their Close; .NET
                    // leaves them enabled.
                    for (Control c = f; c != null; c = c.Parent) c.Enabled = true;
                    // Runs only on the owning thread. Any exception from the enabling loop or from
                    // Close falls into the catch and is dropped.
                    f.Close();
                }
            }
            catch
            {
                // A failed close is silently ignored, and the caller gets no signal that the form
                // is still open.
                return;
            }
        }
        /// <summary>
        /// Delegate used by both Form_Show and Form_ShowDialog, because both take a single Form.
        /// </summary>
        private delegate void FormShowCallback(Form f);
        private void Form_Show(Form f)
        {
            try
            {
                // Main's thread, not f's: a form without a handle answers false on Mono (.NET asks
                // its parent), and Show would then create its window on the calling thread.
                if (InvokeRequired)
                {
                    FormShowCallback d = new FormShowCallback(Form_Show);
                    Invoke(d, new object[] { f });
                }
                else
                {
                    // Reached only on Main's thread, so the window handle of f is created there
                    // even when the request came from a worker.
                    f.Show();
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormEnabledCallback(Form f, Boolean state);
        /// <summary>
        /// Sets Enabled on f from any thread. The check is made on f and the call is marshalled
        /// through Main's Invoke, and the caller blocks until the value is set.
        /// </summary>
        private void Form_Enabled(Form f, Boolean state)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormEnabledCallback d = new FormEnabledCallback(Form_Enabled);
                    Invoke(d, new object[] { f, state });
                }
                else
                {
                    f.Enabled = state;
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Reuses FormShowCallback because the signature matches. ShowDialog blocks until the
        /// dialog closes, and when called from a worker thread the synchronous Invoke keeps that
        /// worker blocked for the same time.
        /// </summary>
        private void Form_ShowDialog(Form f)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormShowCallback d = new FormShowCallback(Form_ShowDialog);
                    Invoke(d, new object[] { f });
                }
                else
                {
                    f.ShowDialog();
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormSetSizeCallback(Form f, Size s);
        /// <summary>
        /// Sets the whole Size at once on the UI thread. An exception, for example from a disposed
        /// form, is swallowed and the size stays as it was.
        /// </summary>
        private void Form_SetSize(Form f, Size s)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormSetSizeCallback d = new FormSetSizeCallback(Form_SetSize);
                    Invoke(d, new object[] { f, s });
                }
                else
                {
                    f.Size = s;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void DataGridViewColumnWidthCallback(DataGridView dgv, int col, int w);
        /// <summary>
        /// Sets the width of one column by index. An out-of-range col makes the Columns indexer
        /// throw, and the catch leaves every width unchanged.
        /// </summary>
        private void DataGridView_SetColWidth(DataGridView dgv, int col, int w)
        {
            try
            {
                if (dgv.InvokeRequired)
                {
                    DataGridViewColumnWidthCallback d = new DataGridViewColumnWidthCallback(DataGridView_SetColWidth);
                    Invoke(d, new object[] { dgv, col, w });
                }
                else
                {
                    dgv.Columns[col].Width = w;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormBringToFrontCallback(Form f);
        /// <summary>
        /// Raises f in the z-order of its parent from any thread. The caller blocks until it is
        /// done, because Invoke is synchronous.
        /// </summary>
        private void Form_bringToFront(Form f)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormBringToFrontCallback d = new FormBringToFrontCallback(Form_bringToFront);
                    Invoke(d, new object[] { f });
                }
                else
                {
                    f.BringToFront();
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void TabPageAddControlCallback(TabPage tp, Form f);
        /// <summary>
        /// Embeds a form inside a tab page. WinForms only accepts a Form as a child control when
        /// its TopLevel is false; otherwise Add throws, the catch hides it, and the page stays
        /// empty.
        /// </summary>
        private void TabPage_AddControl(TabPage tp, Form f)
        {
            try
            {
                if (tp.InvokeRequired)
                {
                    TabPageAddControlCallback d = new TabPageAddControlCallback(TabPage_AddControl);
                    Invoke(d, new object[] { tp, f });
                }
                else
                {
                    tp.Controls.Add(f);
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void TextBoxCallback(TextBox tb, String text);
        /// <summary>
        /// Appends text rather than replacing it. The += reads the whole current Text and writes it
        /// back, so each call costs time in proportion to the text already in the box.
        /// </summary>
        private void TextBox_addText(TextBox tb, String text)
        {
            try
            {
                if (tb.InvokeRequired)
                {
                    TextBoxCallback d = new TextBoxCallback(TextBox_addText);
                    Invoke(d, new object[] { tb, text });
                }
                else
                {
                    tb.Text += text;
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Reuses TextBoxCallback, whose signature matches, and replaces the whole text instead of
        /// appending to it.
        /// </summary>
        private void TextBox_setText(TextBox tb, String text)
        {
            try
            {
                if (tb.InvokeRequired)
                {
                    TextBoxCallback d = new TextBoxCallback(TextBox_setText);
                    Invoke(d, new object[] { tb, text });
                }
                else
                {
                    tb.Text = text;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void TabControlAddTabPageCallback(TabControl tc, TabPage tp);
        /// <summary>
        /// Adds tp to the end of tc's TabPages on the UI thread.
        /// </summary>
        private void TabControl_AddTabPage(TabControl tc, TabPage tp)
        {
            try
            {
                if (tc.InvokeRequired)
                {
                    TabControlAddTabPageCallback d = new TabControlAddTabPageCallback(TabControl_AddTabPage);
                    Invoke(d, new object[] { tc, tp });
                }
                else
                {
                    tc.TabPages.Add(tp);
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Reuses the add-page delegate, since it has the same (TabControl, TabPage) signature, to
        /// remove tp on the UI thread.
        /// </summary>
        private void TabControl_RemoveTabPage(TabControl tc, TabPage tp)
        {
            try
            {
                if (tc.InvokeRequired)
                {
                    TabControlAddTabPageCallback d = new TabControlAddTabPageCallback(TabControl_RemoveTabPage);
                    Invoke(d, new object[] { tc, tp });
                }
                else
                {
                    tc.TabPages.Remove(tp);
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Also reuses the add-page delegate and makes tp the selected tab of tc.
        /// </summary>
        private void TabControl_SelectedTab(TabControl tc, TabPage tp)
        {
            try
            {
                if (tc.InvokeRequired)
                {
                    TabControlAddTabPageCallback d = new TabControlAddTabPageCallback(TabControl_SelectedTab);
                    Invoke(d, new object[] { tc, tp });
                }
                else
                {
                    tc.SelectedTab = tp;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormBorderStyleCallback(Form f, FormBorderStyle bs);
        /// <summary>
        /// Changes f's border style on the UI thread. minimizeAllToolStripMenuItem_Click skips
        /// forms whose style is None, so this setting also decides whether a form is minimized by
        /// that handler.
        /// </summary>
        private void Form_BorderStyle(Form f, FormBorderStyle bs)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormBorderStyleCallback d = new FormBorderStyleCallback(Form_BorderStyle);
                    Invoke(d, new object[] { f, bs });
                }
                else
                {
                    f.FormBorderStyle = bs;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormDockCallback(Form f, DockStyle ds);
        /// <summary>
        /// Sets f's Dock on the owning thread, marshalled through Main's Invoke.
        /// </summary>
        private void Form_Dock(Form f, DockStyle ds)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormDockCallback d = new FormDockCallback(Form_Dock);
                    Invoke(d, new object[] { f, ds });
                }
                else
                {
                    f.Dock = ds;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormWindowStateCallback(Form f, FormWindowState ws);
        /// <summary>
        /// Sets Minimized, Maximized or Normal on f from any thread.
        /// </summary>
        private void Form_WindowState(Form f, FormWindowState ws)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormWindowStateCallback d = new FormWindowStateCallback(Form_WindowState);
                    Invoke(d, new object[] { f, ws });
                }
                else
                {
                    f.WindowState = ws;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void TabControlSendToBackCallback(TabControl tc);
        /// <summary>
        /// Pushes a tab control to the back of its parent's z-order from any thread, as the
        /// minimize-all handler does directly.
        /// </summary>
        private void TabControl_sendToBack(TabControl tc)
        {
            try
            {
                if (tc.InvokeRequired)
                {
                    TabControlSendToBackCallback d = new TabControlSendToBackCallback(TabControl_sendToBack);
                    Invoke(d, new object[] { tc });
                }
                else
                {
                    tc.SendToBack();
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void FormSetLocationCallback(Form f, Point p);
        /// <summary>
        /// Moves f so its top-left corner is at p, in the coordinates of its parent or of the
        /// screen for a top-level form.
        /// </summary>
        private void Form_SetLocation(Form f, Point p)
        {
            try
            {
                if (f.InvokeRequired)
                {
                    FormSetLocationCallback d = new FormSetLocationCallback(Form_SetLocation);
                    Invoke(d, new object[] { f, p });
                }
                else
                {
                    f.Location = p;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void PanelAddFormCallback(Panel p, Form f);
        /// <summary>
        /// Embeds a form in a panel. The same TopLevel rule as in TabPage_AddControl applies, and a
        /// failed Add is swallowed.
        /// </summary>
        private void Panel_AddForm(Panel p, Form f)
        {
            try
            {
                if (p.InvokeRequired)
                {
                    PanelAddFormCallback d = new PanelAddFormCallback(Panel_AddForm);
                    Invoke(d, new object[] { p, f });
                }
                else
                {
                    p.Controls.Add(f);
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void SetProgressBarValueCallback(ProgressBar pb, System.Int32 value);
        /// <summary>
        /// ProgressBar.Value throws when value lies outside Minimum..Maximum. The catch then drops
        /// the update, and the bar keeps its previous value.
        /// </summary>
        private void ProgressBar_SetValue(ProgressBar pb, System.Int32 value)
        {
            try
            {
                if (pb.InvokeRequired)
                {
                    SetProgressBarValueCallback d = new SetProgressBarValueCallback(ProgressBar_SetValue);
                    Invoke(d, new object[] { pb, value });
                }
                else
                {
                    pb.Value = value;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ToolstripMenuItemsCallback(MenuStrip ms, ToolStripMenuItem tsmi, ToolStripMenuItem[] items);
        /// <summary>
        /// The thread check is made on the MenuStrip, because a ToolStripMenuItem is not a Control
        /// and has no InvokeRequired. The same pattern is used by every menu and status-label
        /// helper below.
        /// </summary>
        private void ToolStripMenuItems_Add(MenuStrip ms, ToolStripMenuItem tsmi, ToolStripMenuItem[] items)
        {
            try
            {
                if (ms.InvokeRequired)
                {
                    ToolstripMenuItemsCallback d = new ToolstripMenuItemsCallback(ToolStripMenuItems_Add);
                    Invoke(d, new object[] { ms, tsmi, items });
                }
                else
                {
                    // AddRange appends the given items after the existing drop-down entries
                    // without removing anything. ToolStripMenuItem_Clear is the counterpart that
                    // empties the list.
                    tsmi.DropDownItems.AddRange(items);
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ToolStripMenuItemClearCallback(MenuStrip ms, ToolStripMenuItem tsmi);
        /// <summary>
        /// Removes all drop-down entries of tsmi, with the thread check made on its MenuStrip.
        /// </summary>
        private void ToolStripMenuItem_Clear(MenuStrip ms, ToolStripMenuItem tsmi)
        {
            try
            {
                if (ms.InvokeRequired)
                {
                    ToolStripMenuItemClearCallback d = new ToolStripMenuItemClearCallback(ToolStripMenuItem_Clear);
                    Invoke(d, new object[] { ms, tsmi });
                }
                else
                {
                    tsmi.DropDownItems.Clear();
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ToolStripMenuItemImageCallback(MenuStrip ms, ToolStripMenuItem tsmi, System.Int32 index, Image i);
        /// <summary>
        /// Sets the image of the drop-down entry at index. An index outside DropDownItems throws,
        /// and the catch leaves every image as it was.
        /// </summary>
        private void ToolStripMenuItem_Image(MenuStrip ms, ToolStripMenuItem tsmi, System.Int32 index, Image i)
        {
            try
            {
                if (ms.InvokeRequired)
                {
                    ToolStripMenuItemImageCallback d = new ToolStripMenuItemImageCallback(ToolStripMenuItem_Image);
                    Invoke(d, new object[] { ms, tsmi, index, i });
                }
                else
                {
                    tsmi.DropDownItems[index].Image = i;
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// This delegate's signature fits both setters, so ToolStripMenuItem_Visible and
        /// ToolStripMenuItem_Enabled both use it.
        /// </summary>
        private delegate void ToolStripMenuItemEnableCallback(MenuStrip ms, ToolStripMenuItem tsmi, Boolean state);
        /// <summary>
        /// Shows or hides a menu item. The thread check is made on the owning MenuStrip.
        /// </summary>
        private void ToolStripMenuItem_Visible(MenuStrip ms, ToolStripMenuItem tsmi, Boolean state)
        {
            try
            {
                if (ms.InvokeRequired)
                {
                    ToolStripMenuItemEnableCallback d = new ToolStripMenuItemEnableCallback(ToolStripMenuItem_Visible);
                    Invoke(d, new object[] { ms, tsmi, state });
                }
                else
                {
                    tsmi.Visible = state;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ButtonVisibleCallback(Button b, Boolean visible);
        /// <summary>
        /// Shows or hides a button from any thread. The caller waits until the change is applied.
        /// </summary>
        private void Button_Visible(Button b, Boolean visible)
        {
            try
            {
                if (b.InvokeRequired)
                {
                    ButtonVisibleCallback d = new ButtonVisibleCallback(Button_Visible);
                    Invoke(d, new object[] { b, visible});
                }
                else
                {
                    b.Visible = visible;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ButtonTextCallback(Button b, String text);
        /// <summary>
        /// Replaces a button's caption on the UI thread.
        /// </summary>
        private void Button_text(Button b, String text)
        {
            try
            {
                if (b.InvokeRequired)
                {
                    ButtonTextCallback d = new ButtonTextCallback(Button_text);
                    Invoke(d, new object[] { b, text });
                }
                else
                {
                    b.Text = text;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ButtonColorCallback(Button b, Color color);
        /// <summary>
        /// Sets a button's background color on the UI thread.
        /// </summary>
        private void Button_backColor(Button b, Color color)
        {
            try
            {
                if (b.InvokeRequired)
                {
                    ButtonColorCallback d = new ButtonColorCallback(Button_backColor);
                    Invoke(d, new object[] { b, color });
                }
                else
                {
                    b.BackColor = color;
                }
            }
            catch
            {
                return;
            }
        }
        /// <summary>
        /// Same as ToolStripMenuItem_Visible, but it sets Enabled, and it passes itself to the
        /// shared delegate type.
        /// </summary>
        private void ToolStripMenuItem_Enabled(MenuStrip ms, ToolStripMenuItem tsmi, Boolean state)
        {
            try
            {
                if (ms.InvokeRequired)
                {
                    ToolStripMenuItemEnableCallback d = new ToolStripMenuItemEnableCallback(ToolStripMenuItem_Enabled);
                    Invoke(d, new object[] { ms, tsmi, state });
                }
                else
                {
                    tsmi.Enabled = state;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ToolStripStatusLabelCallback(StatusStrip ss, ToolStripStatusLabel tssl, String text);
        /// <summary>
        /// The thread check is made on the StatusStrip, because a ToolStripStatusLabel is not a
        /// Control.
        /// </summary>
        private void ToolStripStatusLabel_SetText(StatusStrip ss, ToolStripStatusLabel tssl, String text)
        {
            try
            {
                if (ss.InvokeRequired)
                {
                    ToolStripStatusLabelCallback d = new ToolStripStatusLabelCallback(ToolStripStatusLabel_SetText);
                    Invoke(d, new object[] { ss, tssl, text });
                }
                else
                {
                    tssl.Text = text;
                }
            }
            catch
            {
                return;
            }
        }
        private delegate void ToolStripStatusImageCallback(StatusStrip ss, ToolStripStatusLabel tssl, Image img);
        /// <summary>
        /// Sets or clears the image of a status label, marshalled through its StatusStrip.
        /// </summary>
        private void ToolStripStatusLabel_Imaage(StatusStrip ss, ToolStripStatusLabel tssl, Image img)
        {
            try
            {
                if (ss.InvokeRequired)
                {
                    ToolStripStatusImageCallback d = new ToolStripStatusImageCallback(ToolStripStatusLabel_Imaage);
                    Invoke(d, new object[] { ss, tssl, img });
                }
                else
                {
                    tssl.Image = img;
                }
            }
            catch
            {
                return;
            }
        }

        //funkcia vráti adresu CU
        private System.String GetCU_SID()
        {
            // Returns the address of the first row, scanning the tables in DBs order, whose id is
            // 14, 15 or 16, and sets TimerTimeout.Interval from that row's column 4 as a side
            // effect. If no row matches, the method returns "FFFF" and the interval is left
            // unchanged.
            System.String[] id;
            System.String[] adresa;
            System.String[] refreshCMD_timeout;
            for (int i = 0; i < DBs.Count; i++)
            {
                try
                {
                    // All three arrays come from the same row order, so index j in id, adresa and
                    // refreshCMD_timeout always refers to one row.
                    id = DBs[i].Rows.Cast<DataRow>().Select(row => row[15].ToString()).ToArray();
                    adresa = DBs[i].Rows.Cast<DataRow>().Select(row => row[3].ToString()).ToArray();
                    refreshCMD_timeout = DBs[i].Rows.Cast<DataRow>().Select(row => row[4].ToString()).ToArray();
                    for (int j = 0; j < id.Length; j++)
                    {
                        // For example, a row with id "15", address in column 3 and "500" in column
                        // 4 sets the interval to 500 and ends the search. Rows found later are
                        // never looked at.
                        if (id[j].Equals("14") || id[j].Equals("15") || id[j].Equals("16"))
                        {
                            TimerTimeout.Interval = int.Parse(refreshCMD_timeout[j]);
                            return adresa[j];
                        }
                    }
                }
                catch { }
            }
            return "FFFF";
        }

        private void findStateCMD()
        {
            // BeginInvoke only queues the body on the UI thread and returns at once. A caller
            // can't rely on setMode_read, cmd or SetMode_EN being filled in when findStateCMD
            // returns.
            this.BeginInvoke((MethodInvoker)delegate
            {
                Boolean setMode_en = false;
                string[] id;
                string[] addr;
                string[] crcAddr;
                string[] mask;
                string[] offset;
                string[] fOut;
                string[] TO_read;
                string[] TO_write;

                // Column indexes for the localized name and the status texts. If the language
                // setting matches none of the cases, names come from column 16 and status texts
                // from column 11.
                int language_ID = 16;
                int status_point_ID = 11;

                // For example, "DE" reads names from column 22 and status texts from column 24,
                // while "CZ" uses columns 8 and 11.
                switch (Properties.Settings.Default.Language)
                {
                    case "EN":
                        language_ID = 16;
                        status_point_ID = 18;
                        break;
                    case "CZ":
                        language_ID = 8;
                        status_point_ID = 11;
                        break;
                    case "DE":
                        language_ID = 22;
                        status_point_ID = 24;
                        break;
                    case "PL":
                        language_ID = 25;
                        status_point_ID = 27;
                        break;
                    case "RJ":
                        language_ID = 19;
                        status_point_ID = 21;
                        break;
                }

                for (int i = 0; i < DBs.Count; i++)
                {
                    // Any exception in a table, such as a short column 2 or a non-integer timeout,
                    // drops the rest of that table silently. Whatever was already stored from
                    // earlier rows stays.
                    try
                    {
                        addr = GetDataTableColumn(i, 3);
                        crcAddr = GetDataTableColumn(i, 5);
                        mask = GetDataTableColumn(i, 7);
                        offset = GetDataTableColumn(i, 13);
                        fOut = GetDataTableColumn(i, 2);
                        TO_read = GetDataTableColumn(i, 4);
                        TO_write = GetDataTableColumn(i, 6);
                        id = GetDataTableColumn(i, 15);
                        string[] nazov = GetDataTableColumn(i, language_ID);
                        string[] descriptions = GetDataTableColumn(i, status_point_ID);

                        // Three ids are recognized: 8, 32 and 64. For ids 8 and 32 the last
                        // matching row across all tables wins, because each match overwrites the
                        // shared fields.
                        for (int j = 0; j < id.Length; j++)
                        {
                            if (id[j].Equals("8"))
                            {
                                setMode_read = addr[j];
                                // The write command is taken from column 5, the same column that
                                // the crcAddr array holds.
                                setMode_write = crcAddr[j];
                                setMode_name = nazov[j];
                                setMode_en = true;
                            }
                            if (id[j].Equals("32"))
                            {
                                stavovaZprava_read = addr[j];
                                // Line breaks are removed from the status text, so the stored
                                // string is a single line.
                                stavovaZprava_texty = descriptions[j].Replace(Environment.NewLine, string.Empty);
                                // Each id-32 row appends one CMD to cmd, and this method never
                                // clears the list. ReadFrequency is the fifth character of column
                                // 2, so a shorter value throws and drops the rest of the table.
                                // row is the index within its own table.
                                cmd.Add(new CMD()
                                {
                                    readCMD = addr[j],
                                    writeCMD = crcAddr[j],
                                    source = "",
                                    mask = mask[j],
                                    row = j,
                                    offset = offset[j],
                                    ReadFrequency = fOut[j][4],
                                    TimeoutRead = int.Parse(TO_read[j]),
                                    TimeoutWrite = int.Parse(TO_write[j])
                                });
                            }
                            if (id[j].Equals("64"))
                            {
                                // param_crc_sid is overwritten by every id-64 row, so the last one
                                // found wins.
                                param_crc_sid = addr[j];
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // SetMode_EN ends up true only if at least one id-8 row was reached before any
                // exception in its table.
                if (setMode_en)
                    SetMode_EN = true;
                else
                    SetMode_EN = false;
            });
        }
        #endregion --> Tabulky ovladacu

        #region --> event handling
        //ukaže formulár o programe
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The about form is shown modally, so the main form waits until it is closed.
            form_About.ShowDialog();
        }

        //ulozi parametre z ovladaca do suboru
        private void saveParametresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // An empty CUnumber means no unit is connected. In that case saving is offered only
            // for COM_PROT_OFFLINE with a unit number loaded from a file. With a connected unit,
            // saving is offered only when the protocol is not COM_PROT_OFFLINE.
            if(CUnumber.Equals(""))
            {
                //nie je komunikacia
                if(load_CU_number.Equals(""))
                {
                    //ak sa nenačítavali parametere zo súboru
                    if(loadData == null)
                    { 
                        // Nothing is connected and nothing is loaded, so there is nothing to save.
                        // The error text depends on whether the offline protocol is selected
                        // (labels[58]) or not (labels[62]).
                        if (com_protocol == COM_PROT_OFFLINE)
                            ShowErrorDialog(labels[4], labels[58], 0);
                        else 
                            ShowErrorDialog(labels[4], labels[62], 0);
                    }
                    else
                    {
                        //ouz st načítal a teda nemá význam zapisovať
                        ShowErrorDialog(labels[0], labels[31], 1);
                    }
                }
                //máme načítaný alebo dopočítaný súbor a tie môžme ukladať
                //ale povolíme to len pre paralelný protokol kedže pre sériový to nemá význam
                else
                {
                    //paralelný protokol
                    if (com_protocol == COM_PROT_OFFLINE)
                    {
                        // The title, filter and file name are reset before every showing, so no
                        // earlier file name is offered. The file itself is written by
                        // saveFileDialog_savePar_FileOk below.
                        saveFileDialog_savePar.Title = labels[12];
                        saveFileDialog_savePar.DefaultExt = "par";
                        saveFileDialog_savePar.Filter = "Param files (*.par)|*.par|All files (*.*)|*.*";
                        saveFileDialog_savePar.FileName = "";
                        if (saveFileDialog_savePar.ShowDialog() == DialogResult.None)
                        {
                            ShowErrorDialog(labels[4], labels[7], 0);
                        }
                    }
                    //pokúse sa ukladať na paralelnom s načítaných súborov
                    else
                    {
                        // Data was loaded from a file, but the protocol is not COM_PROT_OFFLINE,
                        // so saving is refused with the labels[31] message.
                        ShowErrorDialog(labels[0], labels[31], 1);
                    }
                }
            }
            //je zobrazená komunikácia
            else
            {
                //paralelný protokol
                if (com_protocol != COM_PROT_OFFLINE)
                {
                    saveFileDialog_savePar.Title = labels[12];
                    saveFileDialog_savePar.DefaultExt = "par";
                    saveFileDialog_savePar.Filter = "Param files (*.par)|*.par|All files (*.*)|*.*";
                    saveFileDialog_savePar.FileName = "";
                    if (saveFileDialog_savePar.ShowDialog() == DialogResult.None)
                    {
                        ShowErrorDialog(labels[4], labels[7], 0);
                    }
                }
                //sériový protokol
                else
                {
                    // A unit is connected while the offline protocol is selected, so saving is
                    // refused with labels[5].
                    ShowErrorDialog(labels[4], labels[5], 0);
                }
            }
        }

        //toolbar uloz parametre
        private void toolStripMenuItem_shortcut_saveParametres_Click(object sender, EventArgs e)
        {
            // Same decision tree as saveParametresToolStripMenuItem_Click. The only difference is
            // that the two connected-unit errors below pass 1 as the last ShowErrorDialog argument
            // instead of 0.
            if (CUnumber.Equals(""))
            {
                //nie je komunikacia
                if (load_CU_number.Equals(""))
                {
                    //ak sa nenačítavali parametere zo súboru
                    if (loadData == null)
                    {
                        if (com_protocol == COM_PROT_OFFLINE)
                            ShowErrorDialog(labels[4], labels[58], 0);
                        else
                            ShowErrorDialog(labels[4], labels[62], 0);
                    }
                    else
                    {
                        //ouz st načítal a teda nemá význam zapisovať
                        ShowErrorDialog(labels[0], labels[31], 1);
                    }
                }
                //máme načítaný alebo dopočítaný súbor a tie môžme ukladať
                //ale povolíme to len pre paralelný protokol kedže pre sériový to nemá význam
                else
                {
                    //paralelný protokol
                    if (com_protocol == COM_PROT_OFFLINE)
                    {
                        saveFileDialog_savePar.Title = labels[12];
                        saveFileDialog_savePar.DefaultExt = "par";
                        saveFileDialog_savePar.Filter = "Param files (*.par)|*.par|All files (*.*)|*.*";
                        saveFileDialog_savePar.FileName = "";
                        if (saveFileDialog_savePar.ShowDialog() == DialogResult.None)
                        {
                            ShowErrorDialog(labels[4], labels[7], 0);
                        }
                    }
                    //pokúse sa ukladať na paralelnom s načítaných súborov
                    else
                    {
                        ShowErrorDialog(labels[0], labels[31], 1);
                    }
                }
            }
            //je zobrazená komunikácia
            else
            {
                //paralelný protokol
                if (com_protocol != COM_PROT_OFFLINE)
                {
                    saveFileDialog_savePar.Title = labels[12];
                    saveFileDialog_savePar.DefaultExt = "par";
                    saveFileDialog_savePar.Filter = "Param files (*.par)|*.par|All files (*.*)|*.*";
                    saveFileDialog_savePar.FileName = "";
                    if (saveFileDialog_savePar.ShowDialog() == DialogResult.None)
                    {
                        ShowErrorDialog(labels[4], labels[7], 1);
                    }
                }
                //sériový protokol
                else
                {
                    ShowErrorDialog(labels[4], labels[5], 1);
                }
            }
        }

        //sam proces ukladania parametrov z ovladaca
        private void saveFileDialog_savePar_FileOk(object sender, CancelEventArgs e)
        {      
            // Window settings are saved first, while the child forms are still open, because the
            // loop below closes them all.
            SaveWindowSettings();
            //proces zatvarania controlov
            SaveLockEN = true;
            for (int i = 0; i < Form_table.Length; i++)
            {
                if (Form_table[i] != null)
                    Form_Close(Form_table[i]);
            }
            tabControl_Containter.TabPages.Clear();
            //povolit dalsi save
            SaveLockEN = false;

            //////////////////////////////////////////////////////////
            //ulozenie dopočmitaneho alebo načítaného súboru///////////

            if (CUnumber.Equals(""))
            {
                // No unit is connected, so only data loaded from a file can be written. Without it
                // the error labels[58] is shown and no file is created.
                if (loadData == null)
                {
                    ShowErrorDialog(labels[4], labels[58], 0);
                }
                else
                {
                    // The file starts with a [Sys] section that holds the version, the processor
                    // id and the unit number, followed by the key lines grouped under hex section
                    // headers.
                    ObservableCollection<System.String> load = new ObservableCollection<System.String>();
                    // Each loadData entry is a two-digit hex group, a two-character key and then
                    // the value. A new header is written when the group differs from the current
                    // index minus 128.
                    System.String index = (0x81).ToString("X2");

                    load.Add("[Sys]");
                    load.Add("typ="+load_DB_version);
                    load.Add("procesorID="+getUUID());
                    load.Add("numberCU="+load_CU_number);
                    for (int i = 0; i < loadData.Length; i++)
                    {
                        if (loadData[i] != null)
                        {
                            if (int.Parse(index, System.Globalization.NumberStyles.HexNumber)-128 != int.Parse(loadData[i].Substring(0, 2), System.Globalization.NumberStyles.HexNumber))
                            {
                                // For example, "01A5FF" under the starting index 0x81 matches
                                // group 1, so no header is added and "A5=FF" is written. A later
                                // "0210FF" has group 2, so index becomes "82", "[82]" is added and
                                // "10=FF" follows.
                                index = (int.Parse(loadData[i].Substring(0, 2), System.Globalization.NumberStyles.HexNumber)+128).ToString("X2");
                                load.Add("[" + index + "]");
                            }
                            load.Add(loadData[i].Substring(2, 2) + "=" + loadData[i].Substring(4));
                        }
                    }
                    // WriteAllLines creates the file or overwrites an existing one with the same
                    // name, then a success message is shown.
                    System.IO.File.WriteAllLines(saveFileDialog_savePar.FileName, load);
                    ShowErrorDialog(labels[2], labels[3], 3);
                }
            }

            ////////////////////////////////////////////////////
            //načítanie informácií z ovladača///////////////////
            else
            {
                //ponacitaj si vsetky registre uz hotovo ziskane a urob nove zoradenie do suboru
                saveCMD.Clear();
                saveCMD_timeout_collection.Clear();
                for (int i = 0; i < databases_.Length; i++)
                {
                    if (databases_[i].StartsWith("x"))
                    {
                        string[] addr = GetDataTableColumn(i, 3);
                        string[] readCMD_to = GetDataTableColumn(i, 4);
                        for (int j = 0; j < addr.Length; j++)
                        {
                            // Empty addresses are skipped. An address is checked by a linear
                            // search of saveCMD, so each read command is stored only once.
                            if (!addr[j].Equals(""))
                            {
                                Boolean exists = false;
                                for (int k = 0; k < saveCMD.Count; k++)
                                {
                                    if (saveCMD[k].Equals(addr[j]))
                                        exists = true;
                                }
                                if (!exists)
                                {
                                    saveCMD.Add(addr[j]);
                                    // The timeout list stays parallel to saveCMD: position k holds
                                    // the read timeout from the first row that used that address.
                                    saveCMD_timeout_collection.Add(int.Parse(readCMD_to[j]));
                                }
                            }
                        }
                    }
                }
                // One result slot is made for each command. The flags mark a save request that is
                // still running, and the progress bar counts from 0 up to the number of commands.
                saveDataReceived = new String[saveCMD.Count];
                saveParamsReq = true;
                endSave = false;
                ProgressBarDialog.Text = labels[12];
                ProgressBarDialog.progressBar.Value = 0;
                ProgressBarDialog.progressBar.Maximum = saveCMD.Count;
                // ShowDialog blocks this FileOk handler until the progress dialog is closed.
                ProgressBarDialog.ShowDialog();
            }
        }
        //ukončenie programu
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        

        //загрузка параметров из файла
        private void loadParametresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The title, filter and file name are reset on every showing. The toolbar handler
            // below does exactly the same.
            openFileDialog_loadPar.Title = labels[6];
            openFileDialog_loadPar.Filter = "Param files (*.par)|*.par|All files (*.*)|*.*";
            openFileDialog_loadPar.FileName = "";
            if (openFileDialog_loadPar.ShowDialog() == DialogResult.None)
            {
                ShowErrorDialog(labels[4], labels[7], 1);
            }
        }
        private void toolStripMenuItem_shortcut_loadParametres_Click(object sender, EventArgs e)
        {
            // Identical to loadParametresToolStripMenuItem_Click, including the labels[7] error
            // shown when ShowDialog returns DialogResult.None.
            openFileDialog_loadPar.Title = labels[6];
            openFileDialog_loadPar.Filter = "Param files (*.par)|*.par|All files (*.*)|*.*";
            openFileDialog_loadPar.FileName = "";
            if (openFileDialog_loadPar.ShowDialog() == DialogResult.None)
            {
                ShowErrorDialog(labels[4], labels[7], 1);
            }
        }

        #endregion --> event handling
    }
}
