/*
 * Tests context help in two ways. The first drives a real form with an F1 keystroke and checks the
 * URL that a recorder program, set as the browser, was given. The second wires help handlers over
 * nested tab pages and raises each control's help event by reflection. It then checks the name and
 * tag each handler saw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

using DRADAVAN;

namespace FLDIGI_UDP.Tests
{
    public class Help_Tests
    {
        [Fact]
        public void F1_On_A_Button_Makes_Help_Htm_And_Shows_It_At_The_Buttons_Bookmark()
        {
            // Deletes the help file first, so the test shows that pressing F1 creates it with its
            // default text.
            string TheHelpFile = Path.Combine(Form_Host.Directory, "Help.htm");
            string TheBrowser = Form_Host.Recorder("Browser");
            File.Delete(TheHelpFile);

            // The config passed to the form names the recorder as the browser, so the URL that
            // help opens can be read back afterwards.
            Form_Host.Run("[Options]\r\nBrowser=" + TheBrowser + "\r\n", TheForm =>
            {
                TheForm.Activate();
                Form_Host.Find<Button>(TheForm, "B_Get_CAT_Info").Focus();
                Form_Host.Pump(200);
                // xdotool sends F1 as a real keystroke, so the form's own help routing runs;
                // WaitForExit holds the test until the key has gone.
                Process.Start(new ProcessStartInfo("xdotool", "key F1") { UseShellExecute = false }).WaitForExit();

                // The bookmark after # is the focused button's name, which ControlHelpRequested in
                // BasicApp passes to the help file.
                Assert.Equal("file:///" + TheHelpFile + "#B_Get_CAT_Info", Form_Host.Recorded(TheBrowser));
                Assert.Contains("DEFAULT HELP FILE", File.ReadAllText(TheHelpFile));
            });
        }

        [Fact]
        public void Context_Help_Reaches_The_Controls_On_Tab_Pages_With_Their_Tags()
        {
            Form TheForm = new Form();
            Button TheTagged = new Button() { Name = "B_Tagged", Tag = "Own" };
            Button TheUntagged = new Button() { Name = "B_Untagged" };
            Button TheOnTaggedTabs = new Button() { Name = "B_On_Tagged_Tabs" };
            TabPage TheRadioPage = new TabPage() { Name = "Tab_TP_Radio" };
            TheRadioPage.Controls.AddRange(new Control[] { TheTagged, TheUntagged });
            TabControl TheTabs = new TabControl() { Name = "TC_Tabs" };
            TheTabs.Controls.Add(TheRadioPage);
            TabPage TheOtherPage = new TabPage() { Name = "Tab_TP_Other" };
            TheOtherPage.Controls.Add(TheOnTaggedTabs);
            TabControl TheTaggedTabs = new TabControl() { Name = "TC_Tagged", Tag = "Tabs" };
            TheTaggedTabs.Controls.Add(TheOtherPage);
            // Kit.Knob derives from Button but lives outside System.Windows.Forms; it is listed by
            // name below.
            TheForm.Controls.AddRange(new Control[] { TheTabs, TheTaggedTabs, new Kit.Knob() { Name = "K_Knob" } });

            List<string> TheHelp = new List<string>();
            // Expected results: B_Tagged keeps its own tag. B_Untagged gets Radio from its page
            // name after _TP_. B_On_Tagged_Tabs gets Other, not its tab control's tag. The tab
            // control itself records nothing. K_Knob gets Main.
            HTML_HelpFile.SetupContextHelp(TheForm, (theSender, e) => TheHelp.Add(((Control)theSender).Name + "=" + ((Control)theSender).Tag), null, new[] { "Button" }, new[] { "K_Knob" }, null, "Main", "_TP_");
            foreach (Control TheControl in new Control[] { TheTagged, TheUntagged, TheOnTaggedTabs, TheTaggedTabs, TheForm.Controls["K_Knob"] })
                typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TheControl, new object[] { new HelpEventArgs(Point.Empty) });

            Assert.Equal(new[] { "B_Tagged=Own", "B_Untagged=Radio", "B_On_Tagged_Tabs=Other", "K_Knob=Main" }, TheHelp);
        }
    }
}

namespace Kit
{
    /// <summary>
    /// A control of a type outside System.Windows.Forms, with a short full name.
    /// </summary>
    public class Knob : System.Windows.Forms.Button
    {
    }
}
