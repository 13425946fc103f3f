/*
 * Keeps program settings in a Windows INI file through the kernel32 private-profile calls: it
 * creates the file with a ConfigControl section, writes values with a "; comment" aligned near a
 * column, reads values back with that comment cut off, lists sections and keys, and walks every
 * key with a cursor. Most reads and writes also restamp ConfigControl's Accessed or Updated time
 * and Application info, so reading the file also rewrites it. The cursor lives in m_SectionList,
 * m_KeyList, iSection and iKey; GetFirstParameter loads it before GetNextParameter and the
 * GetCurrent methods use it. Lists are fixed 1000-slot arrays ended by a null slot.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DRADAVAN
{
    public class IniConfigFile
    {
        public const string c_DefaultFilename = "Config.ini";
        public const string c_DefaultEditor = "Notepad.exe";
        /// <summary>
        /// Capacity of every section and key list; readers stop at the first null slot, so 999
        /// names is the most a list holds with a terminator after them.
        /// </summary>
        private const int c_ArraySize = 1000;
        /// <summary>
        /// Character capacity for reading one value; GetPrivateProfileString cuts longer values to
        /// fit this size including the closing NUL.
        /// </summary>
        private const int c_DefaultSize = 335;
        /// <summary>
        /// Byte size of the buffers that receive the NUL-separated section-name and section-content
        /// lists.
        /// </summary>
        private const int c_BufferSize = 64000;
        private const string c_Editor_Notepad = "notepad.exe";
        private const string c_Editor_Wordpad = "wordpad.exe";
        private const string c_Editor_Default = "notepad.exe";



        /// <summary>
        /// No CharSet is given, so strings marshal as ANSI; GetSections and GetKeys accordingly
        /// turn each returned byte into one char.
        /// </summary>
        [DllImport("kernel32")]
        static extern bool WritePrivateProfileString(string theSection, string theKey, string theValue, string theConfigFilename);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string theSection, string theKey, string theDefaultValue, StringBuilder theValue, int theValueSize, string theConfigFilename);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileSectionNames(byte[] theValue, int theValueSize, string theConfigFilename);
        [DllImport("kernel32")]
        static extern int GetPrivateProfileSection(string theSection, byte[] theValue, int theValueSize, string theConfigFilename);

        private string m_ConfigDirectory;
        private string m_ConfigFilename;

        string[] m_SectionList;
        int iSection;

        string[] m_KeyList;
        /// <summary>
        /// Index into m_KeyList, which holds the keys of the section at iSection while the walk is
        /// in range.
        /// </summary>
        int iKey;


        public string ConfigDirectory
        {
            get { return m_ConfigDirectory; }
            set { m_ConfigDirectory = value; }
        }

        public string ConfigFilename
        {
            get { return m_ConfigFilename; }
            set { m_ConfigFilename = value; }
        }

        /// <summary>
        /// Create runs first so the file exists before anything reads it; Initialize then gives the
        /// cursor empty lists.
        /// </summary>
        public IniConfigFile(string theFilename)
        {
            m_ConfigFilename = theFilename;
            m_ConfigDirectory = System.IO.Path.GetDirectoryName(m_ConfigFilename);

            Create();
            Initialize();
        }

        public void Initialize()
        {
            // Fresh all-null arrays make every cursor lookup see an empty list until
            // GetFirstParameter fills them.
            m_KeyList = new string[c_ArraySize];
            m_SectionList = new string[c_ArraySize];
            iSection = 0;
            iKey = 0;
        }

        /// <summary>
        /// Opens the file held by Globals.ConfigFile, not necessarily this instance's, in an editor
        /// from the argument or else from Options/Editor, read without an access stamp. Returns 0
        /// when the editor starts and also when the file is missing, and 1 when Notepad was started
        /// as a fallback.
        /// </summary>
        public int Edit(string theEditor = "")
        {
            int iRV=0;
            string Filename;
            string Editor;
            string FilenameFormat=@"\.exe";


            // SETUP: Editor
            if (theEditor.Length > 0) Editor = theEditor;
            else Editor = Globals.ConfigFile.GetParameter("Options", "Editor", false);

            // Any name containing ".exe" in any letter case, e.g. "C:\Tools\Ed.EXE", is used as
            // given; other names are mapped by name and unknown ones fall back to Notepad.
            if (Regex.IsMatch(Editor, FilenameFormat, RegexOptions.IgnoreCase))
            {
                /* Completed Filename - Nothing To Do */
            }
            else
            {
                Editor = Editor.ToUpper();
                switch (Editor)
                {
                    case "NOTEPAD": Editor = c_Editor_Notepad; break;
                    case "WORDPAD": Editor = c_Editor_Wordpad; break;
                    default: Editor = c_DefaultEditor; break;
                }
            }


            Filename = Globals.ConfigFile.ConfigFilename;
            if (System.IO.File.Exists(Filename))
            {
                Filename = "\"" + Filename + "\"";
                // If the chosen editor fails to start, Notepad is tried; an exception from that
                // second start is not caught.
                try { System.Diagnostics.Process.Start(Editor, Filename); iRV = 0; }
                catch { System.Diagnostics.Process.Start(c_DefaultEditor, Filename); iRV = 1; }
            }

            return iRV;
        }

        public void Create()
        {
            if (System.IO.File.Exists(m_ConfigFilename)) return;

            string S = "";
            // An empty file is made first because SetParameter calls SectionExists, which reads
            // the whole file and would throw if it were missing.
            System.IO.File.AppendAllText(m_ConfigFilename, S);

            // Key INFO Markers that are always included to assist debugging
            SetParameter("ConfigControl", "Application", APP.GetApplicationConfigInfo(), "Application Name", 33, false);
            // These pass false for marking, so SetParameter adds no Updated and Application stamps
            // of its own on top of the ones written here.
            SetParameter("ConfigControl", "Created", DateTime.Now.ToString(), "Create DTG", 33, false);
            SetParameter("ConfigControl", "Updated", DateTime.Now.ToString(), "Update DTG", 33, false);
            SetParameter("ConfigControl", "Accessed", DateTime.Now.ToString(), "Access DTG", 33, false);

            // Key Config Marker that lives in this Section on Top of the INFO Markers - Always
            S = "";
            // Appended after the ConfigControl entries, the only content so far, so this note ends
            // up at the bottom of that section.
            S += "; Accesses to Determine Help File Browser or Config File Editor Are Not Marked\r\n";
            S += "\r\n";
            System.IO.File.AppendAllText(m_ConfigFilename, S);
        }

        /// <summary>
        /// Removes the file only when a name is set and the file exists; the cursor arrays are left
        /// as they were.
        /// </summary>
        public void Delete()
        {
            if (m_ConfigFilename.Length > 0)
            {
                if (System.IO.File.Exists(m_ConfigFilename))
                {
                    System.IO.File.Delete(m_ConfigFilename);
                }
            }
        }


        /// <summary>
        /// Three modes: an empty key deletes the whole section, an empty value deletes just the
        /// key, otherwise the key is written as value plus an aligned comment. Unless
        /// theUpdateMarked is false, Updated and Application in ConfigControl are then restamped.
        /// </summary>
        public void SetParameter(string theSection, string theKey, string theValue, string theComment="", int theColumn=33, bool theUpdateMarked=true)
        {
            if (theKey.Length <= 0)
            {
                // The divider above the header is cut from the file text while the header still
                // exists to be found, before the API removes the section.
                CleanSectionComments(theSection, m_ConfigFilename);
                WritePrivateProfileString(theSection, null, null, m_ConfigFilename);
            }
            else if (theValue.Length <= 0)
            {
                // A null value tells WritePrivateProfileString to delete the key.
                WritePrivateProfileString(theSection, theKey, null, m_ConfigFilename);
            }
            else
            {
                // For a section not yet in the file a divider is appended first; the API adds a
                // new section at the end of the file, so the divider lands just above its header.
                string Parameter;
                // Write A Section Divider For Organization
                if (!SectionExists(theSection)) WriteDivider();

                // Insert Parameter
                if (theComment.Length > 0) Parameter = theValue + CommentSpacing(theKey, theValue, theColumn) + "; " + theComment;
                else                       Parameter = theValue;
                // Example: key "Editor", value "notepad", comment "Editor", column 33 gives three
                // tabs of spacing, so the stored value is "notepad", three tabs, then "; Editor".
                WritePrivateProfileString(theSection, theKey, Parameter, m_ConfigFilename);
            }

            // Key INFO Markers that are always included to assist debugging
            if (theUpdateMarked)
            {
                string Key, Value;

                string Section = "ConfigControl";
                int Column = 33;
                Key = "Updated"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Update DTG";
                WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
                Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
                WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);
            }
        }

        /// <summary>
        /// Returns the padding that starts a comment near theColumn, assuming tab stops every 8
        /// characters; ParameterLength is key plus value plus 2, and a line already at or past the
        /// column gets one space.
        /// </summary>
        private string CommentSpacing(string theKey, string theValue, int theColumn)
        {
            string Spacing="";
            int    FullTabs, PartialSpaces;
            int    ParameterLength = theKey.Length + theValue.Length + 2;

            if (theColumn <= ParameterLength)
            {
                Spacing = " ";
            }
            else
            {
                Spacing = "";
                // Tabs are the tab stops before the column minus those key and value already fill:
                // length 15, column 33 gives 32/8=4 minus 14/8=1, so 3 tabs and 32%8=0 spaces.
                // With no whole tab to add, spaces fill the gap: length 10, column 12 gives 2
                // spaces.
                FullTabs      = (theColumn - 1) / 8;
                int ParamTabs = (ParameterLength - 1) / 8;
                FullTabs -= ParamTabs;

                if (FullTabs > 0) PartialSpaces = (theColumn - 1) % 8;
                else              PartialSpaces = theColumn - ParameterLength;

                for (int i = 0; i < FullTabs; i++) Spacing += "\t";
                for (int i = 0; i < PartialSpaces; i++) Spacing += " ";
            }

            return Spacing;
        }

        /// <summary>
        /// Removes the ';' divider line and the blank line before it from just above the section's
        /// header by rewriting the file text; the first case-sensitive match of "[section]" is used
        /// and nothing changes when there is none.
        /// </summary>
        private void CleanSectionComments(string theSection, string theConfigFilename)
        {
            string IniData = System.IO.File.ReadAllText(theConfigFilename);
            string SectionText = "[" + theSection + "]";
            int PosText, PosSemi;
            int SectionLength;

            PosText = IniData.IndexOf(SectionText);
            if (PosText >= 0)
            {
                // Delete everything but the file comments at the top
                PosSemi = -1;
                // Scans back over the line directly above the section header only: when that line
                // starts with ';', as the divider WriteDivider wrote above it does, it goes.
                for (int i = PosText; i >= 0; i--)
                {
                    // The newline at PosText-1 ends the line above the header, so the scan steps
                    // over it and stops only at the next newline back, the start of that line.
                    if (i < PosText - 1 && IniData.Substring(i, 1) == "\n") break;
                    if (IniData.Substring(i, 1) == ";")
                    {
                        // A ';' counts only at the start of a line; one found further in ends the
                        // scan with nothing to remove.
                        if (i == 0 || IniData.Substring(i - 1, 1) == "\n") PosSemi = i;
                        break;
                    }
                }

                // Cutting at PosSemi-2 also drops the CRLF that WriteDivider writes before its
                // ';'. Example: "x\r\n\r\n;--\r\n[S]" has PosSemi 5, so the text becomes "x\r\n"
                // followed by "[S]".
                if (PosSemi > 1)
                {
                    SectionLength = IniData.Length - PosText;
                    IniData = IniData.Substring(0, (PosSemi - 2)) + IniData.Substring(PosText, SectionLength);
                    System.IO.File.WriteAllText(theConfigFilename, IniData);
                }
            }
        }

        /// <summary>
        /// With an empty section returns every section name, with an empty key every key of that
        /// section, each followed by CRLF; otherwise the key's value, or an empty string when the
        /// key is missing. Any inline comment is then stripped from the result.
        /// </summary>
        public string GetParameter(string theSection, string theKey, bool theUpdateMarked=true)
        {
            string Parameter;
            StringBuilder ReturnValue = new StringBuilder(c_DefaultSize);
            string[] StringList;


            // Can Handle Parameters Not Specified ...
            if (theSection.Length <= 0)
            {
                // First, build up as list of the Sections in the File
                StringList = GetSections();
                for (int i = 0; ; i++)
                {
                    if (StringList[i] == null) { break; }
                    ReturnValue.Append(StringList[i]);
                    ReturnValue.Append("\r\n");
                }
            }
            else if (theKey.Length <= 0)
            {
                // Second, build up as list of the Keys in the Section provided
                StringList = GetKeys(theSection);
                for (int i = 0; ; i++)
                {
                    if (StringList[i] == null) { break; }
                    ReturnValue.Append(StringList[i]);
                    ReturnValue.Append("\r\n");
                }
            }
            else
            {
                // Third, return a key value in the Section provided
                GetPrivateProfileString(theSection, theKey, "", ReturnValue, c_DefaultSize, m_ConfigFilename);
            }


            // Key INFO Markers that are always included to assist debugging
            if (theUpdateMarked)
            {
                string Key, Value;

                string Section = "ConfigControl";
                int Column = 33;
                // These stamps write through the API, so even a plain read changes the file unless
                // theUpdateMarked is false.
                Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG"; 
                WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
                Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
                WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);
            }


            // Return the Final String
            Parameter = ReturnValue.ToString();

            // IndexOf gives -1 for a missing marker, so Math.Min alone would pick -1 when only one
            // is present; the two overrides take the one found. Example: "notepad\t\t\t; Editor"
            // has ICS -1 and ITS 9, so IPS is 9 and the trimmed result is "notepad".
            int ICS = Parameter.IndexOf(" ;");
            int ITS = Parameter.IndexOf("\t;");
            int IPS = Math.Min(ICS, ITS);
            if (ICS < 0) IPS = ITS;
            if (ITS < 0) IPS = ICS;
            // A marker at position 0 is not cut, so a value that begins with one comes back whole.
            if (IPS > 0)
            {
                Parameter = Parameter.Substring(0, IPS);
                char[] Trims = { ' ', '\t' };
                Parameter = Parameter.TrimEnd(Trims);
            }

            return Parameter;
        }

        /// <summary>
        /// Reads the NUL-separated section names the API returns, ended by a second NUL, into a
        /// null-terminated array. It restamps Accessed and Application every time, even when
        /// GetParameter was asked not to.
        /// </summary>
        public string [] GetSections()
        {
            StringBuilder s;
            string[] a;
            string S;
            byte[] buffer = new byte[c_BufferSize];

            a = new string[c_ArraySize];
            s = new StringBuilder();

            byte rb;
            // The list end is found from the NULs in the zero-filled buffer, not from the returned
            // length.
            GetPrivateProfileSectionNames(buffer, c_BufferSize, m_ConfigFilename);
            int i;
            int ia = 0;

            s.Clear();

            for (i = 0; ; )
            {
                // At each NUL the collected name is saved and the scan steps past it; a second NUL
                // right after ends the list. With no sections the buffer starts with two NULs, so
                // a[0] becomes an empty string rather than staying null.
                if (buffer[i] == 0)
                {
                    // End of Full Key Entry Due to Break in Stream, Save and Reset for Next
                    S = s.ToString();
                    a[ia++] = S;
                    i++;
                    s.Clear();
                }

                if (buffer[i] == 0)
                {
                    break;
                }
                rb = buffer[i];
                s.Append((char)rb);
                i++;
            }


            // General Key Marker Update
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG"; 
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            // Return Array - Remember that NULLs are terminators
            return a;
        }

        /// <summary>
        /// Reads the section's NUL-separated "key=value" lines and keeps the part before the first
        /// '=' of each as a null-terminated key array; like GetSections it restamps ConfigControl
        /// every time.
        /// </summary>
        public string [] GetKeys(string theSection)
        {
            StringBuilder s;
            string[] a;
            string S;
            byte[] buffer = new byte[c_BufferSize];

            a = new string[c_ArraySize];
            s = new StringBuilder();

            byte rb;
            GetPrivateProfileSection(theSection, buffer, c_BufferSize, m_ConfigFilename);
            bool gk;
            int i;

            int ia = 0;

            s.Clear();

            gk = true;
            for (i = 0; ; )
            {
                if (buffer[i] == 0)
                {
                    // End of Parameter or Field Entry Due to Break in Stream, Save and Reset for Next
                    S = s.ToString();
                    a[ia++] = S;
                    i++;
                    s.Clear();
                    gk = true;
                }

                if (buffer[i] == 0)
                {
                    break;
                }
                rb = buffer[i];
                // gk is cleared on '=' before the append, so neither the '=' nor the value is
                // copied; each NUL turns it back on for the next line.
                if (rb == '=') gk = false;
                if (gk) s.Append((char)rb);
                i++;
            }

            // General Key Marker Update
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG";
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            // Return Array - Remember that NULLs are terminators
            return a;
        }


        /// <summary>
        /// Get First Parameter.
        /// </summary>
        /// <returns>Returns Same Indication as GetCurrent</returns>
        public bool GetFirstParameter()
        {
            string s;
            bool rv;

            // Resets the cursor to section 0, key 0 and reloads both lists from the file; returns
            // true only when the first section has at least one key.
            Initialize();
            m_SectionList = GetSections();

            if (m_SectionList[0] == null)
            {
                rv = false;
            }
            else
            {
                s = m_SectionList[0];
                m_KeyList = GetKeys(s);
                if (m_KeyList[0] == null) rv = false; else rv = true;
            }


            // General Key Marker Update, unfortunately, each Next and Current command has to do this
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG";
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            return rv;
        }

        /// <summary>
        /// Get Next Parameter
        /// </summary>
        /// <returns>Returns Same Indication as GetCurrent</returns>
        public bool GetNextParameter()
        {
            string s;
            bool rv;

            // Moves to the next key, and past the last key to the next section with its keys
            // loaded. Returns false when the sections run out or the next section has no keys, so
            // a keyless section returns false even when later sections have keys.
            iKey++;
            s = m_KeyList[iKey];

            if (s == null)
            {
                ++iSection;
                iKey = 0;
                s = m_SectionList[iSection];
                if (s == null)
                {
                    rv = false;
                }
                else
                {
                    m_KeyList = GetKeys(s);
                    iKey = 0;
                    s = m_KeyList[iKey];
                    if (s == null) rv = false; else rv = true;
                }
            }
            else
            {
                rv = true;
            }


            // General Key Marker Update, unfortunately, each Next and Current command has to do this
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG";
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            return rv;
        }

        public string GetCurrentSection()
        {
            string s;

            if (m_SectionList[iSection] == null) s = ""; else s = m_SectionList[iSection];


            // General Key Marker Update, unfortunately, each Next and Current command has to do this
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG";
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            return s;
        }

        public string GetCurrentKey()
        {
            string s;
            
            // A present key is returned at once, so the stamp below runs only when the slot is
            // empty.
            if (m_KeyList[iKey]==null)  s = "";
            else                        return m_KeyList[iKey];


            // General Key Marker Update, unfortunately, each Next and Current command has to do this
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG";
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            return s;
        }

        /// <summary>
        /// Reads through GetParameter, so the inline comment is stripped and ConfigControl is
        /// stamped twice for one call.
        /// </summary>
        public string GetCurrentValue()
        {
            string s;
            
            if (m_SectionList[iSection]==null) s = "";
            else if (m_KeyList[iKey]==null) s = "";
            else s = GetParameter(m_SectionList[iSection], m_KeyList[iKey]);


            // General Key Marker Update, unfortunately, each Next and Current command has to do this
            string Key, Value;

            string Section = "ConfigControl";
            int Column = 33;
            Key = "Accessed"; Value = DateTime.Now.ToString(); Value = Value + CommentSpacing(Key, Value, Column) + "; Access DTG";
            WritePrivateProfileString(Section, Key, Value, m_ConfigFilename);
            Key = "Application"; Value = APP.GetApplicationConfigInfo(); Value = Value + CommentSpacing(Key, Value, Column) + "; Application INFO";
            WritePrivateProfileString(Section, "Application", Value, m_ConfigFilename);


            return s;
        }



        /// <summary>
        /// Checks whether theSection provided is found in the Config Data.
        /// </summary>
        /// <param name="theSection">Name of the Section to look for.</param>
        /// <returns>True if the Section is found.</returns>
        public bool SectionExists(string theSection)
        {
            bool rv = false;
            string IniData;
            string SectionText = "[" + theSection + "]";

            // Reads the whole file on each call; File.ReadAllText throws if it does not exist,
            // which Create rules out at construction.
            IniData = System.IO.File.ReadAllText(m_ConfigFilename);
            // Plain text search, in any letter case as the profile calls match sections: "[name]"
            // anywhere in the file counts, including inside a comment or value.
            if (IniData.IndexOf(SectionText, StringComparison.OrdinalIgnoreCase) >= 0) rv = true;
            else rv = false;
            return rv;
        }


        /// <summary>
        /// Adds a Section Divider String to the Config Data.
        /// </summary>
        /// <param name="theString">String repeated to form the Divider.</param>
        /// <param name="theCount">Total Length of the Divider including the leading semicolon.</param>
        public void WriteDivider(string theString = "-", int theCount = 80)
        {
            // Appends a blank line, then ';' with theCount-1 copies of theString and a CRLF; the
            // defaults give ';' plus 79 dashes, and a longer theString makes the line longer than
            // theCount. CleanSectionComments relies on this shape when it removes the divider.
            string IniData;

            IniData = "";
            IniData += "\r\n";
            IniData += ";";
            for (int i = 0; i < theCount-1; i++) IniData += theString;
            IniData += "\r\n";
            System.IO.File.AppendAllText(m_ConfigFilename, IniData);
        }
    }
}
