namespace FenviRa
{
    partial class Form_BluetoothConnection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_BluetoothConnection));
            this.comboBox_BTdevices = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button_scanBT = new System.Windows.Forms.Button();
            this.button_connectBT = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBox_state = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox_BTdevices
            // 
            this.comboBox_BTdevices.FormattingEnabled = true;
            this.comboBox_BTdevices.Location = new System.Drawing.Point(6, 19);
            this.comboBox_BTdevices.Name = "comboBox_BTdevices";
            this.comboBox_BTdevices.Size = new System.Drawing.Size(465, 21);
            this.comboBox_BTdevices.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button_scanBT);
            this.groupBox1.Controls.Add(this.button_connectBT);
            this.groupBox1.Controls.Add(this.comboBox_BTdevices);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(477, 81);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection";
            // 
            // button_scanBT
            // 
            this.button_scanBT.Location = new System.Drawing.Point(396, 46);
            this.button_scanBT.Name = "button_scanBT";
            this.button_scanBT.Size = new System.Drawing.Size(75, 23);
            this.button_scanBT.TabIndex = 2;
            this.button_scanBT.Text = "Scan";
            this.button_scanBT.UseVisualStyleBackColor = true;
            this.button_scanBT.Click += new System.EventHandler(this.button_scanBT_Click);
            // 
            // button_connectBT
            // 
            this.button_connectBT.Location = new System.Drawing.Point(315, 46);
            this.button_connectBT.Name = "button_connectBT";
            this.button_connectBT.Size = new System.Drawing.Size(75, 23);
            this.button_connectBT.TabIndex = 1;
            this.button_connectBT.Text = "Connect";
            this.button_connectBT.UseVisualStyleBackColor = true;
            this.button_connectBT.Click += new System.EventHandler(this.button_connectBT_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBox_state);
            this.groupBox2.Location = new System.Drawing.Point(12, 99);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(471, 52);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "State";
            // 
            // textBox_state
            // 
            this.textBox_state.Location = new System.Drawing.Point(6, 19);
            this.textBox_state.Name = "textBox_state";
            this.textBox_state.ReadOnly = true;
            this.textBox_state.Size = new System.Drawing.Size(459, 20);
            this.textBox_state.TabIndex = 4;
            // 
            // Form_BluetoothConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(501, 160);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_BluetoothConnection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bluetooth";
            this.Load += new System.EventHandler(this.Form_BluetoothConnection_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ComboBox comboBox_BTdevices;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button_scanBT;
        private System.Windows.Forms.Button button_connectBT;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBox_state;
    }
}
