using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

namespace DRADAVAN
{
    public class GUI
    {
        //=====================================================================
        #region Default Control Parameters

        // Default values for control parameters
        // NOTE: Configuration file values override these hard-coded values.
        private const string c_Default_FontName = "Consolas";
        private const string c_Default_FontSize = "11";
        private const string c_Default_Bold = "false";
        private const string c_Default_Italic = "false";
        private const string c_Default_Underline = "false";
        private const string c_Default_Strikeout = "false";
        private const string c_Default_ForeColor = "WindowText";
        private const string c_Default_BackColor = "Window";
        #endregion
        //=====================================================================

        //=====================================================================
        public enum FontSelectionStatus
        {
            FontNotSelected = 0,
            FontSelected = 1,
            FontSelectionError = 2
        }
        public enum ColorSelectionStatus
        {
            ColorNotSelected = 0,
            ColorSelected = 1,
            ColorSelectionError = 2
        }
        //=====================================================================
        //=====================================================================
        public static void PopulateComboBox(ref ComboBox theComboBox, ref ArrayList theArrayList)
        {
            theComboBox.Items.Clear();
            theComboBox.Items.Add("");
            foreach (string ArrayItem in theArrayList)
                theComboBox.Items.Add(ArrayItem);
        }
        //=====================================================================

        //=====================================================================
        public static void SelectComboBoxItem(ref ComboBox theComboBox, string theValue)
        {
            // Falls back to the first item (the blank entry when filled by PopulateComboBox) when
            // no item's text equals the value; comparison is exact and case-sensitive.
            if (theComboBox.Items.Count > 0)
            {
                theComboBox.SelectedItem = theComboBox.Items[0];
                for (int Nx = 0; Nx < theComboBox.Items.Count; Nx++)
                {
                    if (theValue == theComboBox.Items[Nx].ToString())
                    {
                        theComboBox.SelectedItem = theComboBox.Items[Nx];
                        break;
                    }
                }
            }
        }
        //=====================================================================

        //=====================================================================
        // Method: ConfigureFont
        // --------------------------------------------------------------------
        /// <summary>
        /// User configuration entry point
        /// </summary>
        /// <param name="theControl"></param>
        /// <returns>
        /// FontSelected=font configured, FontNotSelected=user cancelled the dialog
        /// </returns>
        public static FontSelectionStatus ConfigureFont(System.Windows.Forms.Control theControl)
        {
            FontSelectionStatus r;

            // Initialize the font selection dialog
            FontDialog FD = new FontDialog();
            FD.AllowScriptChange = true;
            FD.AllowSimulations = true;
            FD.AllowVectorFonts = true;
            FD.AllowVerticalFonts = true;
            FD.FixedPitchOnly = false;
            FD.FontMustExist = true;
            FD.ShowApply = true;
            FD.ShowColor = true;
            FD.ShowEffects = true;
            FD.ShowHelp = true;

            // Set current control's font for our default font
            FD.Font = theControl.Font;
            FD.Color = theControl.ForeColor;

            // Execute the font selection dialog
            try
            {
                DialogResult DR = FD.ShowDialog();

                // Process the user button selection
                if (DR == DialogResult.OK)
                {
                    // Change the control's font and color to match the user-specified font
                    theControl.Font = FD.Font;
                    theControl.ForeColor = FD.Color;

                    // Persist the font/color changes
                    SaveControlParameters(theControl);
                    // Reload straight after saving so the control shows the values as read back
                    // from settings, including the 6 to 24 point size clamp.
                    LoadControlParameters(theControl);

                    // Return an OK status
                    r = FontSelectionStatus.FontSelected;
                }
                else
                {
                    // Return a cancelled status
                    r = FontSelectionStatus.FontNotSelected;
                }
            }
            catch
            {
                r = FontSelectionStatus.FontSelectionError;
            }

            return r;
        }
        //=====================================================================

        //=====================================================================
        // Method: ConfigureColorForeground
        // --------------------------------------------------------------------
        /// <summary>
        /// User configuration entry point
        /// </summary>
        /// <param name="theControl"></param>
        /// <returns>
        /// ColorSelected=foreground color configured, ColorNotSelected=user cancelled the dialog
        /// </returns>
        public static ColorSelectionStatus ConfigureColorForeground(System.Windows.Forms.Control theControl)
        {
            ColorSelectionStatus r;

            // Initialize the color selection dialog
            ColorDialog CD = new ColorDialog();
            CD.ShowHelp = true;
            CD.AllowFullOpen = true;
            CD.AnyColor = true;
            CD.SolidColorOnly = false;

            // Set current control's color for our default color
            CD.Color = theControl.ForeColor;

            // Execute the color selection dialog
            DialogResult DR = CD.ShowDialog();

            // Process the user button selection
            if (DR == DialogResult.OK)
            {
                // Change the control's foreground color to match the user-specified color
                theControl.ForeColor = CD.Color;

                // Persist the color changes
                SaveControlParameters(theControl);
                // Round trip through settings so the displayed colour matches exactly what a
                // restart would restore.
                LoadControlParameters(theControl);

                // Return OK status
                r = ColorSelectionStatus.ColorSelected;
            }
            else
            {
                // Return cancelled status.
                r = ColorSelectionStatus.ColorNotSelected;
            }

            return r;
        }
        //=====================================================================

        //=====================================================================
        // Method: ConfigureColorBackground
        // --------------------------------------------------------------------
        /// <summary>
        /// User configuration entry point
        /// </summary>
        /// <param name="theControl"></param>
        /// <returns>
        /// ColorSelected=background color configured, ColorNotSelected=user cancelled the dialog
        /// </returns>
        public static ColorSelectionStatus ConfigureColorBackground(System.Windows.Forms.Control theControl)
        {
            ColorSelectionStatus r;

            // Initialize the color selection dialog
            ColorDialog CD = new ColorDialog();
            CD.ShowHelp = true;
            CD.AllowFullOpen = true;
            CD.AnyColor = true;
            CD.SolidColorOnly = false;

            // Set current control's color for our default color
            CD.Color = theControl.BackColor;

            // Execute the color selection dialog
            DialogResult DR = CD.ShowDialog();

            // Process the user button selection
            if (DR == DialogResult.OK)
            {
                // Change the control's background color to match the user-specified color
                theControl.BackColor = CD.Color;

                // Persist the color changes
                SaveControlParameters(theControl);
                // Round trip through settings so the displayed colour matches exactly what a
                // restart would restore.
                LoadControlParameters(theControl);

                // Return OK status
                r = ColorSelectionStatus.ColorSelected;
            }
            else
            {
                // Return cancelled status.
                r = ColorSelectionStatus.ColorNotSelected;
            }

            return r;
        }
        //=====================================================================

        //=====================================================================
        public static string DisplayControlParameters(System.Windows.Forms.Control theControl)
        {
            string theFontName = theControl.Font.Name;
            double theFontSize = theControl.Font.Size;
            bool theBold = theControl.Font.Bold;
            bool theItalic = theControl.Font.Italic;
            bool theUnderline = theControl.Font.Underline;
            bool theStrikeout = theControl.Font.Strikeout;
            Color theForeColor = theControl.ForeColor;
            Color theBackColor = theControl.BackColor;

            string theParameters = "";
            theParameters += string.Format("Control={0}\r\n", theControl.Name);
            theParameters += string.Format("FontName={0} Size={1}", theFontName, theFontSize);
            if (theBold) theParameters += ", Bold";
            if (theItalic) theParameters += ", Italic";
            if (theUnderline) theParameters += ", Underline";
            if (theStrikeout) theParameters += ", Strikeout";
            theParameters += "\r\n";
            theParameters += string.Format("ForeColor={0}, BackColor={1}\r\n", theForeColor, theBackColor);

            return theParameters;
        }
        //=====================================================================

        //=====================================================================
        public static void SetDefaultControlParameters(System.Windows.Forms.Control theControl)
        {
            // Get the default font parameters from the configuration file
            // Note: Configuration file entries supersede the hardcoded values.
            string theDefaultControl = "DefaultControl";
            string theFontName = Globals.ConfigFile.GetParameter(theDefaultControl, "FontName");
            string theFontSize = Globals.ConfigFile.GetParameter(theDefaultControl, "FontSize");
            string theBold = Globals.ConfigFile.GetParameter(theDefaultControl, "Bold");
            string theItalic = Globals.ConfigFile.GetParameter(theDefaultControl, "Italic");
            string theUnderline = Globals.ConfigFile.GetParameter(theDefaultControl, "Underline");
            string theStrikeout = Globals.ConfigFile.GetParameter(theDefaultControl, "Strikeout");
            string theForeColor = Globals.ConfigFile.GetParameter(theDefaultControl, "ForeColor");
            string theBackColor = Globals.ConfigFile.GetParameter(theDefaultControl, "BackColor");

            // An empty font name is taken to mean the whole default section is absent; other keys
            // are not checked individually.
            if (theFontName.Length <= 0)
            {
                // No default control font and color parameters are in the configuration file.
                // Set the hard-coded default parameters and save them in the configuration file.
                theFontName = GUI.c_Default_FontName;
                theFontSize = GUI.c_Default_FontSize;
                theBold = GUI.c_Default_Bold;
                theItalic = GUI.c_Default_Italic;
                theUnderline = GUI.c_Default_Underline;
                theStrikeout = GUI.c_Default_Strikeout;
                theForeColor = GUI.c_Default_ForeColor;
                theBackColor = GUI.c_Default_BackColor;

                // Save the default control parameters in the configuration file
                Globals.ConfigFile.SetParameter(theDefaultControl, "FontName", theFontName);
                Globals.ConfigFile.SetParameter(theDefaultControl, "FontSize", theFontSize);
                Globals.ConfigFile.SetParameter(theDefaultControl, "Bold", theBold);
                Globals.ConfigFile.SetParameter(theDefaultControl, "Italic", theItalic);
                Globals.ConfigFile.SetParameter(theDefaultControl, "Underline", theUnderline);
                Globals.ConfigFile.SetParameter(theDefaultControl, "Strikeout", theStrikeout);
                Globals.ConfigFile.SetParameter(theDefaultControl, "ForeColor", theForeColor);
                Globals.ConfigFile.SetParameter(theDefaultControl, "BackColor", theBackColor);
            }
            string theControlName = theControl.Name;

            // Populate the Control's font and color parameters with the defaults
            Globals.ConfigFile.SetParameter(theControlName, "FontName", theFontName);
            Globals.ConfigFile.SetParameter(theControlName, "FontSize", theFontSize);
            Globals.ConfigFile.SetParameter(theControlName, "Bold", theBold);
            Globals.ConfigFile.SetParameter(theControlName, "Italic", theItalic);
            Globals.ConfigFile.SetParameter(theControlName, "Underline", theUnderline);
            Globals.ConfigFile.SetParameter(theControlName, "Strikeout", theStrikeout);
            Globals.ConfigFile.SetParameter(theControlName, "ForeColor", theForeColor);
            Globals.ConfigFile.SetParameter(theControlName, "BackColor", theBackColor);
        }
        //=====================================================================

        //=====================================================================
        public static void LoadControlParameters(System.Windows.Forms.Control theControl)
        {
            // Get the current font parameters from the configuration file
            string theControlName = theControl.Name;
            string theFontName = Globals.ConfigFile.GetParameter(theControlName, "FontName");
            string theFontSize = Globals.ConfigFile.GetParameter(theControlName, "FontSize");
            string theBold = Globals.ConfigFile.GetParameter(theControlName, "Bold");
            string theItalic = Globals.ConfigFile.GetParameter(theControlName, "Italic");
            string theUnderline = Globals.ConfigFile.GetParameter(theControlName, "Underline");
            string theStrikeout = Globals.ConfigFile.GetParameter(theControlName, "Strikeout");
            string theForeColor = Globals.ConfigFile.GetParameter(theControlName, "ForeColor");
            string theBackColor = Globals.ConfigFile.GetParameter(theControlName, "BackColor");

            // An empty font name means this control has no saved settings; the defaults are
            // written and then loaded by the recursive call, which succeeds provided the font name
            // now reads back non-empty.
            if (theFontName.Length > 0)
            {
                // Set the control's font to the configuration file parameters

                // NOTE: Font cannot be any smaller than 0.3457227 points.  Fall back to 8 points when the size is unreadable.
                float FS;
                // An unparsable size becomes 8 points before clamping; parsing follows the current
                // culture, the same culture ToString used when saving.
                try { FS = System.Convert.ToSingle(theFontSize); }
                catch { FS = 8; }
                // Clamped to 6..24 points, so a saved 30 loads as 24 and a saved 4 as 6.
                if (FS < 6) FS = 6;    // Minimum font point size == 6 points
                if (FS > 24) FS = 24;  // Maximum font point size == 24 points

                Font theBaseFont = new Font(theFontName, FS);
                FontStyle theNewFontStyle = FontStyle.Regular;
                // Matches bool.ToString output exactly ("True"); values such as "true" or "YES"
                // leave the style off, including the lowercase hard-coded defaults.
                if (theBold == "True") theNewFontStyle |= FontStyle.Bold;
                if (theItalic == "True") theNewFontStyle |= FontStyle.Italic;
                if (theUnderline == "True") theNewFontStyle |= FontStyle.Underline;
                if (theStrikeout == "True") theNewFontStyle |= FontStyle.Strikeout;
                // Style is applied by building a second Font from the first, since a Font's style
                // cannot be changed after creation; the first is then released.
                Font theNewFont = new Font(theBaseFont, theNewFontStyle);
                theBaseFont.Dispose();

                // Quirk: We have to set the control's font AFTER we set the style theNewFontStyle
                theControl.Font = theNewFont;

                theControl.ForeColor = EncodeColor(theForeColor);
                theControl.BackColor = EncodeColor(theBackColor);     
            }
            else
            {
                // Initialize the default font and color parameters for this control
                SetDefaultControlParameters(theControl);

                // Invoke ourselves to load the new default parameters into this control
                LoadControlParameters(theControl);
            }
        }
        //=====================================================================

        //=====================================================================
        public static void SaveControlParameters(System.Windows.Forms.Control theControl)
        {
            // Persist the font and color configuration for the current control
            string theControlName = theControl.Name;
            string theFontName = theControl.Font.Name;
            string theFontSize = theControl.Font.Size.ToString();
            string theBold = theControl.Font.Bold.ToString();
            string theItalic = theControl.Font.Italic.ToString();
            string theUnderline = theControl.Font.Underline.ToString();
            string theStrikeout = theControl.Font.Strikeout.ToString();
            // Named colours are stored by name, others as 8 hex digits of ARGB, which EncodeColor
            // reads back.
            string theForeColor = DecodeColor(theControl.ForeColor);
            string theBackColor = DecodeColor(theControl.BackColor);

            Globals.ConfigFile.SetParameter(theControlName, "FontName", theFontName);
            Globals.ConfigFile.SetParameter(theControlName, "FontSize", theFontSize);
            Globals.ConfigFile.SetParameter(theControlName, "Bold", theBold);
            Globals.ConfigFile.SetParameter(theControlName, "Italic", theItalic);
            Globals.ConfigFile.SetParameter(theControlName, "Underline", theUnderline);
            Globals.ConfigFile.SetParameter(theControlName, "Strikeout", theStrikeout);
            Globals.ConfigFile.SetParameter(theControlName, "ForeColor", theForeColor);
            Globals.ConfigFile.SetParameter(theControlName, "BackColor", theBackColor);
        }
        //=====================================================================

        //=====================================================================
        public static Color GetOpaqueColor(Color theColor)
        {
            // GetOpaqueColor() -
            //      Returns the color made fully opaque if the specified color
            //      is translucent; otherwise, the color is simply returned
            Color theOpaqueColor;

            if (theColor.A < 0xFF)
                theOpaqueColor = Color.FromArgb(theColor.R, theColor.G, theColor.B);
            else
                theOpaqueColor = theColor;

            return theOpaqueColor;
        }
        //=====================================================================

        //=====================================================================
        public static Color EncodeColor(string theColorName)
        {
            Color theColor = Color.FromName(theColorName);
                
            // Color.FromName does not fail on unknown names, so a round trip through ToKnownColor
            // is used to tell whether the name was recognised.
            if (theColor.ToKnownColor().ToString() != theColorName)
            {
                // theColorName is not a context-defined color
                // See if theColorName is the 8-digit Hex AlphaRedGreenBlue(ColorName) value

                // Match 8 Hex characters (ensure only Hex digits allowed)
                string pColor32 = @"[0-9A-F]{8}";
                // The pattern is unanchored and uppercase only: lowercase hex is not matched and
                // falls to black, and the first 8 characters are the ones parsed.
                if (Regex.IsMatch(theColorName, pColor32))
                {
                    // theColorName is an 8-digit ARGB(color name) value

                    // Parse out the Alpha, Red, Green and Blue color values
                    // Convert the Hex values to integer
                    string theHexA = theColorName.Substring(0, 2);
                    string theHexR = theColorName.Substring(2, 2);
                    string theHexG = theColorName.Substring(4, 2);
                    string theHexB = theColorName.Substring(6, 2);
                    int theAlpha = System.Convert.ToInt32(Conv.HexToDecimal(theHexA));
                    int theRed = System.Convert.ToInt32(Conv.HexToDecimal(theHexR));
                    int theGreen = System.Convert.ToInt32(Conv.HexToDecimal(theHexG));
                    int theBlue = System.Convert.ToInt32(Conv.HexToDecimal(theHexB));

                    // The Alpha value is taken from theColorName
                    theColor = Color.FromArgb(theAlpha, theRed, theGreen, theBlue);
                }
                else
                {
                    theColor = Color.Black;
                }
            }

            return theColor;
        }
        //=====================================================================

        //=====================================================================
        public static string DecodeColor(Color theColor)
        {
            string theColorName;

            if (theColor.IsNamedColor)
                // theColor is a context-defined color
                theColorName = theColor.Name;
            else
                // theColor is not a context-defined color
                // Compute the Hex Alpha-Red-Green-Blue(theColorName) color value
                theColorName = theColor.ToArgb().ToString("X");
                
            return theColorName;
        }
        //=====================================================================

        //=====================================================================
        public static void ScrollToBottom(RichTextBox theRichTextBox)
        {
            try
            {
                // Moves the caret to the last character and scrolls it into view; on empty text
                // the index is -1 and the exception is swallowed.
                theRichTextBox.Select(theRichTextBox.Text.Length - 1, 0);
                theRichTextBox.ScrollToCaret();
            }
            catch
            {
            }
        }
        //=====================================================================

        //=====================================================================
        public static string LimitTextDisplaySize(string theData, int theTailPercentage)
        {
            string theReducedData = "";
            int theDataSize = theData.Length;
            int theTailOffset = (theDataSize * theTailPercentage) / 100;
            int BreakPoint = theData.IndexOf('\n', theTailOffset);
            // With no line feed after the tail offset, the tail starts at the offset itself.
            if (BreakPoint < 0) BreakPoint = theTailOffset;
            theReducedData = theData.Substring(BreakPoint);
            return theReducedData;
        }
        //=====================================================================

        //=====================================================================
        public static void HighlightRichText(ref RichTextBox theRichTextBox, int theIndex, int theLength, Color theHighlightColor, Font theHighlightFont = null)
        {
            // Save the current state prior to highlighting search string
            int SaveSelectionStart = theRichTextBox.SelectionStart;
            int SaveSelectionLength = theRichTextBox.SelectionLength;

            // Highlight the specified arguments in theRichTextBox
            // Highlighting also selects the highlighted text
            theRichTextBox.Select(theIndex, theLength);
            theRichTextBox.SelectionColor = theHighlightColor;
            if (theHighlightFont != null) theRichTextBox.SelectionFont = theHighlightFont;

            // Restore the selection location/size to before the highlight was performed
            theRichTextBox.Select(SaveSelectionStart, SaveSelectionLength);
        }
        //=====================================================================

        //=====================================================================
        public static string GetSelectedLine(RichTextBox theRichTextBox)
        {
            string theLine;

            string theSelectedText = theRichTextBox.SelectedText;
            int theStart = theRichTextBox.SelectionStart;
            int theSelectionLength = theRichTextBox.SelectionLength;

            // theStart marks beginning of first line to save
            int i, j;
            int Nx = theStart;
            // Walks back from the selection start to just after the previous line feed, or to
            // index 0 for the first line; a line feed at the selection start ends its own line.
            while (true)
            {
                if (Nx <= 0) break;
                if (theRichTextBox.Text.Substring(Nx - 1, 1) == "\n")
                {
                    break;
                }
                Nx = Nx - 1;
            }
            i = Nx;
            j = theRichTextBox.Text.IndexOf('\n', i);
            // No following line feed means the last line, which runs to the end of the text.
            if (j < 0)
                // Seeking last line of the richtextbox where we don't have anything following
                theLine = theRichTextBox.Text.Substring(i);
            else
                theLine = theRichTextBox.Text.Substring(i, (j - i));

             return theLine;
        }
        //=====================================================================

        //=====================================================================
        public static string GetPatternInString(string theString, string theGroupName, string thePattern)
        {
            Match MatchTarget = Regex.Match(theString, thePattern);
            Group GroupTarget = MatchTarget.Groups[theGroupName];
            string TargetFound = GroupTarget.Value;

            return TargetFound;
        }
        //=====================================================================

    }
}
