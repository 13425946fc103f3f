/*
 * Static helpers that describe the running program and format errors. They join the product name,
 * version and executable timestamp into one line, render an exception as CRLF-separated text, trim
 * a path by N backslash-separated segments, and give display text for AppErrorCode values.
 * GetApplicationConfigInfo builds its result by calling GetExecutableDate; the other methods stand
 * alone, and no state is kept between calls.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace DRADAVAN
{
    /// <summary>
    /// Has only static members and no fields, so no instance is needed and calls share no state.
    /// </summary>
    public class APP
    {
        //=====================================================================
        /// <summary>
        /// Builds a string containing the specified application configuration information.
        /// </summary>
        /// <returns>
        /// Application configuration information (product name, version and executable date/time)
        /// </returns>
        public static string GetApplicationConfigInfo()
        {
            string AppName = Application.ProductName;
            string AppVersion = Application.ProductVersion;
            // The timestamp is the file's last-write time on disk, so copying or rewriting the
            // executable changes it even when the version stays the same.
            string AppExecutableDate = GetExecutableDate();

            // Build a string containing the configuration information
            string theConfigInfo = string.Format("{0} - Ver: {1} - {2}", AppName, AppVersion, AppExecutableDate);

            return theConfigInfo;
        }
        //=====================================================================
        //=====================================================================
        /// <summary>
        /// Builds a string containing the current application executable file date/time.
        /// </summary>
        /// <returns>
        /// Application executable file date
        /// </returns>
        public static string GetExecutableDate()
        {
            string r;

            // Get application directory and executable file information
            string AppFullPath = Application.ExecutablePath;
            DateTime AppLastWriteTime = new FileInfo(AppFullPath).LastWriteTime;

            // Build a string containing the application file date for logging purposes
            r = string.Format("{0}", AppLastWriteTime);

            return r;
        }
        //=====================================================================

        //=====================================================================
        public static string ShowException(System.Exception e)
        {
            // Lines end with CRLF so the block shows as separate lines in Windows text controls
            // and files; e.ToString() repeats the message and adds the exception type and stack
            // trace.
            string s = "EXCEPTION:\r\n";
            s += "Source=" + e.Source + "\r\n";
            s += "Message=" + e.Message + "\r\n";
            s += "String=" + e.ToString()+ "\r\n";
            return s;
        }
        //=====================================================================

        //=====================================================================
        /// <summary>
        /// Retrieves the parent directory N levels up from the starting directory
        /// </summary>
        /// <param name="theLevel">
        /// Level to ascend by 
        /// (e.g. 0 => StartingDir, 1 => ParentDir, 2 => GrandparentDir, ...
        /// </param>
        /// <returns></returns>
        public static string GetParentDirectory(string theStartingDirectory, int theLevel = 1)
        {
            // Any negative level returns the input unchanged, and so does level 0, because the
            // loop then never runs.
            if (theLevel < 0) return theStartingDirectory;

            int i;
            string PathName = theStartingDirectory;

            // Each pass drops the last backslash and everything after it. Example: "C:\A\B\C" with
            // level 2 gives "C:\A\B", then "C:\A". A trailing backslash uses up one pass by itself
            // ("C:\A\" with level 1 gives "C:\A"), and forward slashes are not treated as
            // separators.
            for (int Level = 0; Level < theLevel; Level++)
            {
                i = PathName.LastIndexOf("\\");
                // When no backslash is left the path becomes empty and later passes keep it empty,
                // so asking for more levels than exist yields an empty string.
                if (i < 0)
                    PathName = "";
                else
                    PathName = PathName.Substring(0, i);
            }

            return PathName;
        }

        public static string AppErrorCode_Message(AppErrorCode theAppErrorCode)
        {
            string Msg = "";
            switch (theAppErrorCode)
            {
                case AppErrorCode.APP_OK:
                    Msg = "OK";
                    break;
                case AppErrorCode.APP_Error:
                    Msg = "Unknown Error";
                    break;
                case AppErrorCode.APP_Error_Exception:
                    Msg = "Exception Occurred";
                    break;
                case AppErrorCode.APP_Error_NoDocument:
                    Msg = "No Document";
                    break;
                case AppErrorCode.APP_Error_NoURL:
                    Msg = "No URL";
                    break;
                case AppErrorCode.APP_Error_NoFilename:
                    Msg = "No Filename";
                    break;
                case AppErrorCode.APP_Error_NoUserID_QRZ:
                    Msg = "No User ID for QRZ XML Login";
                    break;
                case AppErrorCode.APP_Error_NoPassword_QRZ:
                    Msg = "No Password for QRZ XML Login";
                    break;
                case AppErrorCode.APP_Error_NoSessionKey_QRZ:
                    Msg = "No Session Key: Bad UserID or Password";
                    break;
                case AppErrorCode.APP_Error_NoSearchKey_QRZ:
                    Msg = "No Search Key for QRZ (Callsign)";
                    break;
                case AppErrorCode.APP_Error_CallsignNotFound_QRZ:
                    Msg = "Callsign Not Found";
                    break;
                // Warnings, the off and not-initialized states, and any value without its own case
                // all map to an empty string, so callers cannot tell them apart by the text.
                case AppErrorCode.APP_Warning:
                case AppErrorCode.APP_Off:
                case AppErrorCode.APP_Not_Initialized:
                default:
                    Msg = "";
                    break;
            }
            return Msg;
        }
        //=====================================================================

    }
}
