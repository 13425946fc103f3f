using System;
using System.IO;

namespace DRADAVAN
{
    /// <summary>
    /// The settings and help files that a program shares with the library: both lie in the
    /// program's directory, taken the given number of levels up.
    /// </summary>
    public class Globals
    {
        private static IniConfigFile m_ConfigFile;
        private static HTML_HelpFile m_HelpFile;

        public static IniConfigFile ConfigFile
        {
            get { return m_ConfigFile; }
        }

        public static HTML_HelpFile HelpFile
        {
            get { return m_HelpFile; }
        }

        /// <summary>
        /// The config file is made first: the help file reads its options from it.
        /// </summary>
        /// <param name="theDirectoryLevel">Levels up from the program's directory (0 => its own).</param>
        public Globals(int theDirectoryLevel)
        {
            // The application base is the program's directory, also where a host (a test runner)
            // loads the program from its own directory.
            string TheDirectory = APP.GetParentDirectory(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'), theDirectoryLevel);

            m_ConfigFile = new IniConfigFile(Path.Combine(TheDirectory, IniConfigFile.c_DefaultFilename));
            m_HelpFile = new HTML_HelpFile(Path.Combine(TheDirectory, HTML_HelpFile.c_DefaultFilename));
        }
    }
}
