/*
 * Modal dialog that asks for an address and a port and leaves them in IP_Address and IP_Port. OK
 * and Cancel close it through their DialogResult values, and Enter and Escape reach them through
 * AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Asks for an IP address and a port; the callers read both after OK.
    /// </summary>
    public class Dialog_IP_Settings : Form
    {
        private System.Windows.Forms.Label L_IP_Address;
        private System.Windows.Forms.Label L_IP_Port;
        private System.Windows.Forms.TextBox TB_IP_Address;
        private System.Windows.Forms.NumericUpDown NUD_IP_Port;
        private System.Windows.Forms.Button B_OK;
        private System.Windows.Forms.Button B_Cancel;

        public string IP_Address
        {
            get { return TB_IP_Address.Text.Trim(); }
        }

        public int IP_Port
        {
            // The control's range of 0 to 65535 keeps the decimal well within int, so this cast
            // cannot overflow.
            get { return (int)NUD_IP_Port.Value; }
        }

        public Dialog_IP_Settings()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.L_IP_Address = new System.Windows.Forms.Label();
            this.L_IP_Port = new System.Windows.Forms.Label();
            this.TB_IP_Address = new System.Windows.Forms.TextBox();
            this.NUD_IP_Port = new System.Windows.Forms.NumericUpDown();
            this.B_OK = new System.Windows.Forms.Button();
            this.B_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_IP_Port)).BeginInit();
            this.SuspendLayout();
            // 
            // L_IP_Address
            // 
            this.L_IP_Address.AutoSize = true;
            this.L_IP_Address.Location = new System.Drawing.Point(12, 15);
            this.L_IP_Address.Name = "L_IP_Address";
            this.L_IP_Address.Size = new System.Drawing.Size(61, 13);
            this.L_IP_Address.TabIndex = 0;
            this.L_IP_Address.Text = "IP Address:";
            // 
            // TB_IP_Address
            // 
            this.TB_IP_Address.Location = new System.Drawing.Point(90, 12);
            this.TB_IP_Address.Name = "TB_IP_Address";
            this.TB_IP_Address.Size = new System.Drawing.Size(120, 20);
            this.TB_IP_Address.TabIndex = 1;
            this.TB_IP_Address.Text = "127.0.0.1";
            // 
            // L_IP_Port
            // 
            this.L_IP_Port.AutoSize = true;
            this.L_IP_Port.Location = new System.Drawing.Point(12, 41);
            this.L_IP_Port.Name = "L_IP_Port";
            this.L_IP_Port.Size = new System.Drawing.Size(29, 13);
            this.L_IP_Port.TabIndex = 2;
            this.L_IP_Port.Text = "Port:";
            // 
            // NUD_IP_Port
            // 
            this.NUD_IP_Port.Location = new System.Drawing.Point(90, 38);
            this.NUD_IP_Port.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.NUD_IP_Port.Name = "NUD_IP_Port";
            this.NUD_IP_Port.Size = new System.Drawing.Size(120, 20);
            this.NUD_IP_Port.TabIndex = 3;
            this.NUD_IP_Port.Value = new decimal(new int[] { 8000, 0, 0, 0 });
            // 
            // B_OK
            // 
            this.B_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.B_OK.Location = new System.Drawing.Point(54, 70);
            this.B_OK.Name = "B_OK";
            this.B_OK.Size = new System.Drawing.Size(75, 23);
            this.B_OK.TabIndex = 4;
            this.B_OK.Text = "OK";
            this.B_OK.UseVisualStyleBackColor = true;
            // 
            // B_Cancel
            // 
            this.B_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.B_Cancel.Location = new System.Drawing.Point(135, 70);
            this.B_Cancel.Name = "B_Cancel";
            this.B_Cancel.Size = new System.Drawing.Size(75, 23);
            this.B_Cancel.TabIndex = 5;
            this.B_Cancel.Text = "Cancel";
            this.B_Cancel.UseVisualStyleBackColor = true;
            // 
            // Dialog_IP_Settings
            // 
            this.AcceptButton = this.B_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.B_Cancel;
            this.ClientSize = new System.Drawing.Size(222, 105);
            this.Controls.Add(this.L_IP_Address);
            this.Controls.Add(this.TB_IP_Address);
            this.Controls.Add(this.L_IP_Port);
            this.Controls.Add(this.NUD_IP_Port);
            this.Controls.Add(this.B_OK);
            this.Controls.Add(this.B_Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_IP_Settings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IP Settings";
            ((System.ComponentModel.ISupportInitialize)(this.NUD_IP_Port)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
