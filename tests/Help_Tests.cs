using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FLDIGI_UDP.Tests
{
    public class Help_Tests
    {
        [Fact]
        public void F1_On_A_Button_Makes_Help_Htm_And_Shows_It_At_The_Buttons_Bookmark()
        {
            string TheHelpFile = Path.Combine(Form_Host.Directory, "Help.htm");
            string TheBrowser = Form_Host.Recorder("Browser");
            File.Delete(TheHelpFile);

            Form_Host.Run("[Options]\r\nBrowser=" + TheBrowser + "\r\n", TheForm =>
            {
                TheForm.Activate();
                Form_Host.Find<Button>(TheForm, "B_Get_CAT_Info").Focus();
                Form_Host.Pump(200);
                Process.Start(new ProcessStartInfo("xdotool", "key F1") { UseShellExecute = false }).WaitForExit();

                Assert.Equal("file:///" + TheHelpFile + "#B_Get_CAT_Info", Form_Host.Recorded(TheBrowser));
                Assert.Contains("DEFAULT HELP FILE", File.ReadAllText(TheHelpFile));
            });
        }
    }
}
