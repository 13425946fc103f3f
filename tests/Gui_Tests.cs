/*
 * Tests the GUI helpers against the shared config. A label's font and colours are saved under the
 * control's name and loaded onto a new label. A control with no saved settings takes the defaults,
 * and two text helpers are tried on small strings. xUnit builds the class again for each test, so
 * the constructor's Globals sets Globals.ConfigFile to the config in the test directory before
 * every test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

using DRADAVAN;

namespace FLDIGI_UDP.Tests
{
    /// <summary>
    /// Control font and colour settings, saved to and loaded from the config.
    /// </summary>
    public class Gui_Tests
    {
        public Gui_Tests()
        {
            new Globals(0);
        }

        [Fact]
        public void Font_And_Colours_Saved_And_Loaded()
        {
            // Clears the control's section first, so keys left over from an earlier run cannot
            // make the round trip pass.
            Globals.ConfigFile.SetParameter("L_Gui_Saved", "", "");
            Label TheLabel = new Label();
            TheLabel.Name = "L_Gui_Saved";
            TheLabel.Font = new Font(SystemFonts.DefaultFont.FontFamily, 12, FontStyle.Bold | FontStyle.Italic);
            TheLabel.ForeColor = Color.Red;
            TheLabel.BackColor = Color.FromArgb(255, 1, 2, 3);

            GUI.SaveControlParameters(TheLabel);
            Label TheCopy = new Label();
            TheCopy.Name = "L_Gui_Saved";
            GUI.LoadControlParameters(TheCopy);

            Assert.Equal(12, TheCopy.Font.Size);
            Assert.True(TheCopy.Font.Bold && TheCopy.Font.Italic && !TheCopy.Font.Underline);
            Assert.Equal(Color.Red, TheCopy.ForeColor);
            // The back colour is stored as ARGB hex: alpha 255, then red 1, green 2 and blue 3,
            // give FF 01 02 03.
            Assert.Equal("FF010203", Globals.ConfigFile.GetParameter("L_Gui_Saved", "BackColor"));
            // Compared as ARGB integers, because Color equality also looks at how a colour was
            // made, not only at its channels.
            Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), TheCopy.BackColor.ToArgb());
            Assert.Equal(Color.Black, GUI.EncodeColor("not a colour"));

            // A saved size is clamped to 6..24 points when loaded.
            Globals.ConfigFile.SetParameter("L_Gui_Saved", "FontSize", "30");
            GUI.LoadControlParameters(TheCopy);
            Assert.Equal(24, TheCopy.Font.Size);
        }

        [Fact]
        public void Text_Tail_And_Selected_Line()
        {
            // Both calls expect only a tail of the text. From the 20-character, three-line text
            // that is the last line with its leading line feed; from the ten digits it is the last
            // five.
            Assert.Equal("\nline 3", GUI.LimitTextDisplaySize("line 1\nline 2\nline 3", 50));
            Assert.Equal("56789", GUI.LimitTextDisplaySize("0123456789", 50));

            RichTextBox TheText = new RichTextBox();
            TheText.Text = "line 1\nline 2\nline 3";
            // The second line takes offsets 7 to 12, so a caret at 9 lies inside it.
            TheText.Select(9, 0);
            Assert.Equal("line 2", GUI.GetSelectedLine(TheText));
            // The caret at the end of a line, before its line feed.
            TheText.Select(13, 0);
            Assert.Equal("line 2", GUI.GetSelectedLine(TheText));
        }

        [Fact]
        public void A_Control_Without_Settings_Takes_The_Defaults()
        {
            // Both sections are cleared, so loading has to write the defaults back; the asserts
            // then read those defaults from the config.
            Globals.ConfigFile.SetParameter("DefaultControl", "", "");
            Globals.ConfigFile.SetParameter("L_Gui_New", "", "");
            Label TheLabel = new Label();
            TheLabel.Name = "L_Gui_New";

            GUI.LoadControlParameters(TheLabel);

            Assert.Equal("Consolas", Globals.ConfigFile.GetParameter("DefaultControl", "FontName"));
            Assert.Equal("11", Globals.ConfigFile.GetParameter("L_Gui_New", "FontSize"));
            Assert.Equal(11, TheLabel.Font.Size);
            Assert.Equal(SystemColors.WindowText, TheLabel.ForeColor);
            Assert.Equal(SystemColors.Window, TheLabel.BackColor);
        }
    }
}
