namespace FLDIGI_UDP
{
    partial class FLDIGI_UDP_Form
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FLDIGI_UDP_Form));
            this.L_Rig_Frequency = new System.Windows.Forms.Label();
            this.L_Rig_Mode = new System.Windows.Forms.Label();
            this.L_Modem_Name = new System.Windows.Forms.Label();
            this.B_Get_CAT_Info = new System.Windows.Forms.Button();
            this.B_Toggle_Polling = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // L_Rig_Frequency
            // 
            this.L_Rig_Frequency.AutoSize = true;
            this.L_Rig_Frequency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Rig_Frequency.Location = new System.Drawing.Point(5, 35);
            this.L_Rig_Frequency.Name = "L_Rig_Frequency";
            this.L_Rig_Frequency.Size = new System.Drawing.Size(36, 13);
            this.L_Rig_Frequency.TabIndex = 2;
            this.L_Rig_Frequency.Text = "Freq:";
            this.toolTip1.SetToolTip(this.L_Rig_Frequency, "CAT Frequency in Hz");
            // 
            // L_Rig_Mode
            // 
            this.L_Rig_Mode.AutoSize = true;
            this.L_Rig_Mode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Rig_Mode.Location = new System.Drawing.Point(5, 52);
            this.L_Rig_Mode.Name = "L_Rig_Mode";
            this.L_Rig_Mode.Size = new System.Drawing.Size(42, 13);
            this.L_Rig_Mode.TabIndex = 3;
            this.L_Rig_Mode.Text = "Mode:";
            this.toolTip1.SetToolTip(this.L_Rig_Mode, "CAT Emission Mode");
            // 
            // L_Modem_Name
            // 
            this.L_Modem_Name.AutoSize = true;
            this.L_Modem_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Modem_Name.Location = new System.Drawing.Point(5, 68);
            this.L_Modem_Name.Name = "L_Modem_Name";
            this.L_Modem_Name.Size = new System.Drawing.Size(51, 13);
            this.L_Modem_Name.TabIndex = 4;
            this.L_Modem_Name.Text = "Modem:";
            this.toolTip1.SetToolTip(this.L_Modem_Name, "CAT Modem Waveform");
            // 
            // B_Get_CAT_Info
            // 
            this.B_Get_CAT_Info.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.B_Get_CAT_Info.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_Get_CAT_Info.Location = new System.Drawing.Point(131, 35);
            this.B_Get_CAT_Info.Name = "B_Get_CAT_Info";
            this.B_Get_CAT_Info.Size = new System.Drawing.Size(84, 23);
            this.B_Get_CAT_Info.TabIndex = 8;
            this.B_Get_CAT_Info.Text = "GET CAT";
            this.toolTip1.SetToolTip(this.B_Get_CAT_Info, "Get CAT Info - One Time Only");
            this.toolTip2.SetToolTip(this.B_Get_CAT_Info, "Does NOT Enable Polling");
            this.B_Get_CAT_Info.UseVisualStyleBackColor = true;
            this.B_Get_CAT_Info.Click += new System.EventHandler(this.B_Get_CAT_Info_Click);
            // 
            // B_Toggle_Polling
            // 
            this.B_Toggle_Polling.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.B_Toggle_Polling.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.B_Toggle_Polling.Location = new System.Drawing.Point(131, 58);
            this.B_Toggle_Polling.Name = "B_Toggle_Polling";
            this.B_Toggle_Polling.Size = new System.Drawing.Size(84, 23);
            this.B_Toggle_Polling.TabIndex = 9;
            this.B_Toggle_Polling.Text = "POLL = OFF";
            this.toolTip1.SetToolTip(this.B_Toggle_Polling, "Toggle CAT Polling ON/OFF");
            this.B_Toggle_Polling.UseVisualStyleBackColor = true;
            this.B_Toggle_Polling.Click += new System.EventHandler(this.B_Toggle_Polling_Click);
            // 
            // toolTip2
            // 
            this.toolTip2.AutomaticDelay = 5000;
            this.toolTip2.AutoPopDelay = 20000;
            this.toolTip2.InitialDelay = 5000;
            this.toolTip2.IsBalloon = true;
            this.toolTip2.ReshowDelay = 1000;
            // 
            // FLDIGI_UDP_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(221, 109);
            this.Controls.Add(this.B_Toggle_Polling);
            this.Controls.Add(this.B_Get_CAT_Info);
            this.Controls.Add(this.L_Modem_Name);
            this.Controls.Add(this.L_Rig_Mode);
            this.Controls.Add(this.L_Rig_Frequency);
            this.HelpButton = false;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FLDIGI_UDP_Form";
            this.Text = "FLDIGI UDP";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FLDIGI_UDP_Form_FormClosing);
            this.Load += new System.EventHandler(this.FLDIGI_UDP_Form_Load);
            this.Controls.SetChildIndex(this.L_Rig_Frequency, 0);
            this.Controls.SetChildIndex(this.L_Rig_Mode, 0);
            this.Controls.SetChildIndex(this.L_Modem_Name, 0);
            this.Controls.SetChildIndex(this.B_Get_CAT_Info, 0);
            this.Controls.SetChildIndex(this.B_Toggle_Polling, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label L_Rig_Frequency;
        private System.Windows.Forms.Label L_Rig_Mode;
        private System.Windows.Forms.Label L_Modem_Name;
        private System.Windows.Forms.Button B_Get_CAT_Info;
        private System.Windows.Forms.Button B_Toggle_Polling;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolTip toolTip2;


    }
}
