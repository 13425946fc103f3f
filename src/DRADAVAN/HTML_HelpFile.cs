using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Help file wrapper: creates a default page when the file is missing and launches a browser on
    /// it, optionally at a bookmark or on a tag-specific sibling page.
    /// </summary>
    public class HTML_HelpFile
    {
        public const string c_DefaultFilename = "Help.htm";
        public const string c_EmptyHead = "<html>\r\n<head>\r\n</head>\r\n<body>\r\n";
        public const string c_EmptyTail = "</body>\r\n</html>";
        private const string c_Browser_EDGE = "start shell:AppsFolder\\Microsoft.MicrosoftEdge_8wekyb3d8bbwe!MicrosoftEdge";
        private const string c_Browser_MSIE = "IExplore.exe";
        private const string c_Browser_MozillaFireFox = "firefox.exe";
        private const string c_Browser_Safari = "safari";
        private const string c_Browser_GoogleChrome = "chrome";
        private const string c_Browser_Default = "IExplore.exe";

        private string m_HelpDirectory;
        private string m_HelpFilename;
        private string m_Browser = "";

        public string Browser
        {
            get { return m_Browser; }
            set { m_Browser = value; }
        }

        public HTML_HelpFile(string theFilename)
        {
            m_HelpFilename = theFilename;
            m_HelpDirectory = System.IO.Path.GetDirectoryName(m_HelpFilename);

            // Create must run before any DisplayHelp so the main help file exists; it never
            // overwrites an existing file.
            Create();
            Initialize();
        }

        public void Create()
        {
            if (!System.IO.File.Exists(m_HelpFilename))
            {
                string S;
                S =  c_EmptyHead;
                S += "DEFAULT HELP FILE<br>\r\n";
                S += string.Format("Application={0}<br>\r\n", APP.GetApplicationConfigInfo());
                S += string.Format("Created={0}<br>\r\n", DateTime.Now);
                S += c_EmptyTail;
                // AppendAllText creates the file here because Exists was false, so the page starts
                // at the head and holds exactly one html block.
                System.IO.File.AppendAllText(m_HelpFilename, S);
            }
        }
        
        private void Initialize()
        {
        }

        /// <summary>
        /// Returns 0 when the chosen browser started, 1 when it fell back to IExplore.exe, and 2
        /// when the target help file does not exist.
        /// </summary>
        public int DisplayHelp(string theBookmark = "", string theTag = "", string theBrowser = "")
        {
            int iRV;
            string Filename, TheFilename;
            string Browser, MasterHelpRoot;
            string FilenameFormat = @"\.exe";


            // SETUP: Browser
            if (theBrowser.Length > 0) Browser = theBrowser;
            else Browser = Globals.ConfigFile.GetParameter("Options", "Browser", false);

            // A value containing ".exe" anywhere, in any case, is taken as a ready program name
            // and used as given; anything else is mapped from a short name.
            if (Regex.IsMatch(Browser, FilenameFormat, RegexOptions.IgnoreCase))
            {
                /* Completed Filename - Nothing To Do */
            }
            else
            {
                // Upper-casing makes short names case-insensitive, so "Chrome" and "CHROME" both
                // match; unknown names, including an empty setting, fall to the default browser.
                Browser = Browser.ToUpper();
                switch (Browser)
                {
                    case "MSIE": Browser = c_Browser_MSIE; break;
                    case "EDGE": Browser = c_Browser_EDGE; break;
                    case "FIREFOX": Browser = c_Browser_MozillaFireFox; break;
                    case "SAFARI": Browser = c_Browser_Safari; break;
                    case "CHROME": Browser = c_Browser_GoogleChrome; break;
                    default: Browser = c_Browser_Default; break;
                }
            }

            // SETUP: Filename
            if (theTag.Length > 0)
            {
                // Tagged pages sit beside the main file as name_tag.ext, e.g. C:\App\Help.htm with
                // tag "Edit" gives C:\App\Help_Edit.htm.
                TheFilename = System.IO.Path.GetDirectoryName(m_HelpFilename) + @"\" + System.IO.Path.GetFileNameWithoutExtension(m_HelpFilename) + "_" + theTag + System.IO.Path.GetExtension(m_HelpFilename);
                if (!System.IO.File.Exists(TheFilename))
                {
                    // When no page exists for this file's own root, the MasterHelpRoot option
                    // supplies a shared root, e.g. root "Main" gives C:\App\Main_Edit.htm.
                    MasterHelpRoot = Globals.ConfigFile.GetParameter("Options", "MasterHelpRoot");
                    TheFilename = System.IO.Path.GetDirectoryName(m_HelpFilename) + @"\" + MasterHelpRoot + "_" + theTag + System.IO.Path.GetExtension(m_HelpFilename);
                }
            }
            else
            {
                TheFilename = m_HelpFilename;
            }


            if (System.IO.File.Exists(TheFilename))
            {
                // The file URL is built from the raw Windows path, so backslashes stay as they
                // are.
                Filename = "file:///" + TheFilename;
                if (theBookmark.Length > 0) Filename = Filename + "#" + theBookmark;
                // Quoting keeps a path with spaces as one argument to the browser.
                Filename = "\"" + Filename + "\"";
                try { System.Diagnostics.Process.Start(Browser, Filename); iRV = 0; }
                catch { System.Diagnostics.Process.Start(c_Browser_MSIE, Filename); iRV = 1; }
            }
            else
            {
                iRV = 2;
            }

            return iRV;
        }


        /// <summary>
        /// Short type names, without the "System.Windows.Forms." prefix, matching the form
        /// SetupContextHelp compares against.
        /// </summary>
        public static string[] c_CommonControlTypeNamesForContextHelp =
            {
                "TextBox",
                "RichTextBox",
                "Button",
                "CheckBox",
                "ComboBox",
                "RadioButton",
                "ListBox",
                "Label",
                "CheckedListBox",
                "DateTimePicker",
                "MaskedTextBox",
                "MonthCalendar",
                "NumericUpDown",
                "ProgressBar",
                "TreeView",
                "WebBrowser",
                "GroupBox",
                "TabPage",
                "MenuStrip",
                "StatusStrip",
                "ToolStrip",
                "ToolStripContainer",
                "TabControl",
                "FlowLayoutPanel",
                "Panel",
                "SplitContainer",
                "TableLayoutPanel",
                "ContextMenuStrip"
            };


        /// <summary>
        /// Wires up the Help Event handlers for Context-Sensitive Help (CSH), on all
        /// the specified controls, items and/or Type Names.
        /// 
        /// IMPORTANT NOTE: 	Controls must have non-empty Tags, or any default Tag set in "theMainTag".
        /// 					Components must have non-empty Tags but cannot accept a default Tag.
        ///
        /// IMPORTANT NOTE:     TabPages are normally processed in a Recursive Tree.
        /// 					If there are Nested TabPages, they will cause recursive calls.
        ///
        /// IMPORTANT NOTE:     Tags for TabPages are processed in 2 steps.
        /// 					First, the Controls on the TabPage use the same mechanism as other Controls.
        /// 					However, using theTabTagPattern, Appended Tags can be determined from the Name of the TabPage itself.
        /// 					This can create a Tag for CSH processing without relying on the Tag fields being Set.
        /// </summary>
        /// <param name="theForm">The form on which the Help Event Delegates need to be wired.</param>
        /// <param name="theHelpDelegate">The Help Event Delegate to be wired up on all controls requiring help.</param>
        /// <param name="theNoHelpDelegate">The Help Event Delegate to be wired up on all controls not requiring help.</param>
        /// <param name="theIncludedControlTypeNames">List of Strings containing the short Names of the Control Types, such as "Button".</param>
        /// <param name="theIncludedControlNames">Optional, List of Strings containing the Names of the Controls to be processed.</param>
        /// <param name="theExcludedControlNames">Optional, List of Strings containing the Names of the Controls to be explicitly ruled out.</param>
        /// <param name="theMainTag">Tag associated with the whole Form.</param>
        /// <param name="theTabTagPattern">Pattern String such as "_TP_" used to parse the Name of the Tab Pages for Tags.</param>
        public static void SetupContextHelp(Form theForm, HelpEventHandler theHelpDelegate, HelpEventHandler theNoHelpDelegate, string[] theIncludedControlTypeNames=null, string[] theIncludedControlNames=null, string[] theExcludedControlNames=null, string theMainTag="", string theTabTagPattern="")
        {
            // Null lists are treated as empty, so a control is handled only when its type or name
            // is listed and its name is not excluded.
            var TypeActionList = new System.Collections.ArrayList();
            if (theIncludedControlTypeNames != null) TypeActionList.AddRange(theIncludedControlTypeNames);

            var NameActionList = new System.Collections.ArrayList();
            if (theIncludedControlNames != null) NameActionList.AddRange(theIncludedControlNames);

            var NameInhibitList = new System.Collections.ArrayList();
            if (theExcludedControlNames != null) NameInhibitList.AddRange(theExcludedControlNames);


            // Define NT = Name Tag (The appropriate Tag for the Control Name being processed)
            // Define TT = Type Tag (Lookup Tag with the associated Control Type being processed)
            string NT              = "";  // for Name Tag
            // Define CN = Control Name of the Control being processed.
            string CN              = "";  // for Control Name

            Type   CT_Type         = null; // for Control Type of the Control being processed.
            string CT_NameShort    = "";   // for Short Type Name

            string TP_EntryName    = "";   // for Entry Name of TabPages in Form
            string TP_ControlName  = "";   // for Control Name of Controls inside TabPages

            Type   TP_Type         = null; // for Control Type of the TabPage
            string TP_NameShort    = "";   // for Short Type Name of TabPages

            Type   TT_Type         = null; // for Control Type Tags of any Control
            string TT_NameShort    = "";   // for Short Type Name of any returned Control

            // Short names are the type names without their namespace, e.g. "Button".


            // Only the form's top-level controls and the controls directly on TabPages are walked;
            // deeper nesting is not visited here.
            foreach (Control NextControl in theForm.Controls)
            {
                CN = NextControl.Name;
                CT_Type = NextControl.GetType();
                CT_NameShort = CT_Type.Name;

                // A TabControl is not wired itself; only the controls on its TabPages are looked
                // at.
                if (CT_NameShort == "TabControl")
                {
                    // This is a TabControl - Separate Processing Required

                    foreach (Control NextTabEntry in NextControl.Controls)
                    {
                        TP_EntryName = NextTabEntry.Name;
                        TP_Type = NextTabEntry.GetType();
                        TP_NameShort = TP_Type.Name;

                        if (TP_NameShort == "TabPage")
                        {
                            // This is a TabPage - Also Separate Processing Required

                            // Enable Tags derived within the TabPage Entry Name itself
                            if (theTabTagPattern.Length == 0 || TP_EntryName.IndexOf(theTabTagPattern) < 0) NT = theMainTag;
                            else NT = TP_EntryName.Substring(TP_EntryName.IndexOf(theTabTagPattern) + theTabTagPattern.Length);


                            // Handle the Tag Processing in the way normally processed for Controls
                            foreach (Control tpc in NextTabEntry.Controls)
                            {
                                TP_ControlName = tpc.Name;
                                TT_Type = tpc.GetType();
                                TT_NameShort = TT_Type.Name;

                                // 1) For TabPages Provide Handling of Controls Inside - As usual for Controls
                                if ( (TypeActionList.Contains(TT_NameShort) || NameActionList.Contains(TP_ControlName)) &&
                                    !NameInhibitList.Contains(TP_ControlName))
                                {
                                    // Some IF structure added to were needed to ensure that contexts were passed up as rule, and down only if needed.
                                    if (tpc.Tag == null || tpc.Tag.ToString() == string.Empty)
                                    {
                                        tpc.Tag = NT;
                                        tpc.HelpRequested += theHelpDelegate;
                                    }
                                    else
                                    {
                                        tpc.HelpRequested += theHelpDelegate;
                                    }
                                }
                                else
                                {
                                    // Don't Process It
                                }
                            }
                        }
                    }
                }
                else
                {
                    // NOT a TabControl - Normal Processing Works Fine

                    // 2) For Standard Controls
                    if ((TypeActionList.Contains(CT_NameShort) || NameActionList.Contains(CN)) &&
                        !NameInhibitList.Contains(CN))
                    {
                        // Some IF structure added to were needed to ensure that contexts were passed up as rule, and down only if needed.
                        if (NextControl.Tag == null || NextControl.Tag.ToString() == string.Empty)
                        {
                            // An untagged control takes the form-wide tag, which can be empty; a
                            // control with its own tag keeps it.
                            NextControl.Tag = theMainTag;
                            NextControl.HelpRequested += theHelpDelegate;
                        }
                        else
                        {
                            NextControl.HelpRequested += theHelpDelegate;
                        }
                    }
                    else
                    {
                        // Don't Process It
                    }
                }
            }
        }
    }
}
