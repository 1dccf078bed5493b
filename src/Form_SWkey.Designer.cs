namespace FenviRa
{
    partial class Form_SWkey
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
            this.label_validity = new System.Windows.Forms.Label();
            this.dateTimePicker_validity = new System.Windows.Forms.DateTimePicker();
            this.button_save = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.saveFileDialog_SWkey = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // label_validity
            // 
            this.label_validity.AutoSize = true;
            this.label_validity.Location = new System.Drawing.Point(12, 16);
            this.label_validity.Name = "label_validity";
            this.label_validity.Size = new System.Drawing.Size(63, 13);
            this.label_validity.TabIndex = 0;
            this.label_validity.Text = "Valid until:";
            // 
            // dateTimePicker_validity
            // 
            this.dateTimePicker_validity.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker_validity.Location = new System.Drawing.Point(81, 12);
            this.dateTimePicker_validity.Name = "dateTimePicker_validity";
            this.dateTimePicker_validity.Size = new System.Drawing.Size(151, 20);
            this.dateTimePicker_validity.TabIndex = 1;
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(76, 48);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(75, 23);
            this.button_save.TabIndex = 2;
            this.button_save.Text = "Save...";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(157, 48);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 3;
            this.button_cancel.Text = "Cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // saveFileDialog_SWkey
            // 
            this.saveFileDialog_SWkey.DefaultExt = "swk";
            this.saveFileDialog_SWkey.Filter = "SW key files (*.swk)|*.swk";
            this.saveFileDialog_SWkey.Title = "Save SW key";
            // 
            // Form_SWkey
            // 
            this.AcceptButton = this.button_save;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(244, 83);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.dateTimePicker_validity);
            this.Controls.Add(this.label_validity);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_SWkey";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SW key";
            this.Load += new System.EventHandler(this.Form_SWkey_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_validity;
        private System.Windows.Forms.DateTimePicker dateTimePicker_validity;
        private System.Windows.Forms.Button button_save;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_SWkey;
    }
}
