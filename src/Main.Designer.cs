using System;

namespace FenviRa
{
    public partial class Main : System.Windows.Forms.Form
    {
        private void zobrazitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            if (this.com_protocol != 0)
            {
                if (com_status == 2)
                {
                    if (zobrazitToolStripMenuItem.Image != null)
                    {
                        for (int i = 0; i < Form_table.Length; i++)
                        {
                            if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                            {
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[6].Visible = false;
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[7].Visible = false;
                                ((Form_Table)Form_table[i]).update_gui_EN(false);
                            }
                                
                        }
                        ZobrazitZalohu = false;
                        zobrazitToolStripMenuItem.Image = null;
                    }
                    else
                    {
                        for (int i = 0; i < Form_table.Length; i++)
                        {
                            if (Form_table[i] != null && !Form_table[i].Name.StartsWith("a"))
                            {
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[6].Visible = true;
                                ((Form_Table)Form_table[i]).dataGridView1.Columns[7].Visible = true;
                                ((Form_Table)Form_table[i]).update_gui_EN(true);
                            }

                        }
                        ZobrazitZalohu = true;
                        zobrazitToolStripMenuItem.Image = global::FenviRa.Properties.Resources.OK;
                        endZaloha = false;
                        //create command
                        getZalohaCMD();
                        readZalohaReq = true;
                    }
                }
            }
            else
            {
                this.ShowErrorDialog(labels[4], labels[29], 0);
            }
        }

        private void aktualizovatToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (this.com_protocol != 0)
            {
                if (com_status == 2)
                {
                    //create command
                    getZalohaCMD();
                    endZaloha = false;
                    readZalohaReq = true;
                }
            }
            else
            {
                this.ShowErrorDialog(labels[4], labels[29], 0);
            }
        }
        private void getZalohaCMD()
        {
            zalohaCMD.Clear();
            zaloha_timeout_collection.Clear();
            bool exists;
            for (int d = 0; d < databases_.Length; d++)
            {
                if (databases_[d].StartsWith("x"))
                {
                    string[] desc = GetDataTableColumn(d, 3);
                    string[] timeout = GetDataTableColumn(d, 4);

                    for (int i = 0; i < desc.Length; i++)
                    {
                        if (desc[i].StartsWith("63"))
                        {
                            exists = false;
                            for (int j = 0; j < zalohaCMD.Count; j++)
                            {
                                if (zalohaCMD[j].Substring(2, 2).Equals(desc[i].Substring(2, 2)))
                                    exists = true;
                            }
                            if (!exists)
                            {
                                zalohaCMD.Add("72" + desc[i].Substring(2, 2));
                                zalohaCMD.Add("73" + desc[i].Substring(2, 2));
                                zaloha_timeout_collection.Add(int.Parse(timeout[i]));
                                zaloha_timeout_collection.Add(int.Parse(timeout[i]));
                            }
                        }
                    }
                }
            }
            zalohaReceived = new string[zalohaCMD.Count];
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
