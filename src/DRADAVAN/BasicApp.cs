using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Base form of a program: a function line above the program's own controls, a status line
    /// below them, the shared Globals, and the context help handlers.
    /// </summary>
    public class BasicApp : Form
    {
        #region VARIABLES

        protected Globals m_Globals;

        protected System.Windows.Forms.Label L_Function;
        protected System.Windows.Forms.Label L_Status;

        #endregion VARIABLES

        #region FORM_BASICAPP

        public BasicApp()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.L_Function = new System.Windows.Forms.Label();
            this.L_Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // L_Function
            // 
            this.L_Function.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.L_Function.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.L_Function.Location = new System.Drawing.Point(5, 9);
            this.L_Function.Name = "L_Function";
            this.L_Function.Size = new System.Drawing.Size(210, 18);
            this.L_Function.TabIndex = 0;
            // 
            // L_Status
            // 
            this.L_Status.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.L_Status.Location = new System.Drawing.Point(5, 87);
            this.L_Status.Name = "L_Status";
            this.L_Status.Size = new System.Drawing.Size(210, 18);
            this.L_Status.TabIndex = 1;
            // 
            // BasicApp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(221, 109);
            this.Controls.Add(this.L_Status);
            this.Controls.Add(this.L_Function);
            this.Name = "BasicApp";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clears the function and status lines; the program sets m_Globals first.
        /// </summary>
        public void Initialize()
        {
            DisplayFunction("");
            DisplayStatusError("", "");
        }

        public void DisplayFunction(string theFunctionName)
        {
            L_Function.Text = theFunctionName;
        }

        /// <summary>
        /// Shows the error in red; an empty code and message clear the status line.
        /// </summary>
        public void DisplayStatusError(string theErrorCode, string theErrorMessage)
        {
            if (theErrorCode.Length <= 0 && theErrorMessage.Length <= 0)
            {
                L_Status.Text = "";
                L_Status.ForeColor = SystemColors.ControlText;
            }
            else
            {
                L_Status.Text = String.Format("Error({0}): {1}", theErrorCode, theErrorMessage);
                L_Status.ForeColor = Color.Red;
            }
        }

        /// <summary>
        /// Shows the help file at the bookmark named after the control; its tag picks a tagged page.
        /// </summary>
        public void ControlHelpRequested(object theSender, HelpEventArgs theHelpEventArgs)
        {
            Control TheControl = (Control)theSender;
            string TheTag = (TheControl.Tag == null) ? "" : TheControl.Tag.ToString();

            Globals.HelpFile.DisplayHelp(TheControl.Name, TheTag);

            theHelpEventArgs.Handled = true;
        }

        public void ControlHelpNotRequested(object theSender, HelpEventArgs theHelpEventArgs)
        {
            theHelpEventArgs.Handled = true;
        }

        #endregion FORM_BASICAPP
    }
}
