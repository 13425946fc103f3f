using System;
using System.Windows.Forms;

using DRADAVAN;

namespace FLDIGI_UDP
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before any form is created. Otherwise the controls
            // render with classic styling.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FLDIGI_UDP_Form());
        }
    }
}
