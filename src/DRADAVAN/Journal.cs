/*
 * Appends lines of text to the file named by Filename, and while the name is empty Clear and Write
 * do nothing. WriteHeader and WriteTrailer bracket a processing run with the given message,
 * timestamps and the application line from APP.GetApplicationConfigInfo.
 */
using System;
using System.IO;

namespace DRADAVAN
{
    public class Journal
    {
        private string  m_Filename;

        public Journal()
        {
            m_Filename = "";
        }

        public Journal(string theFilename)
        {
            m_Filename = theFilename;
        }
        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        /// <summary>
        /// Deletes the whole file, so the next Write starts a fresh journal.
        /// </summary>
        public void Clear()
        {
            // Expunge the current journal
            if (m_Filename.Length > 0)
                if (File.Exists(m_Filename))
                    File.Delete(m_Filename);
        }

        /// <summary>
        /// Each call opens, appends to and closes the file, creating it when missing, and ends the
        /// entry with CRLF.
        /// </summary>
        public void Write(string theJournalEntry)
        {
            // Write the string to the journal
            if (m_Filename.Length > 0)
                File.AppendAllText(m_Filename, theJournalEntry + "\r\n");
        }
        //=====================================================================
        public void WriteHeader(string theHeaderMessage)
        {
            // Populate the journal log header prior to processing
            string AppInfo = DRADAVAN.APP.GetApplicationConfigInfo();
            // Local time in the current culture's default format.
            string Timestamp = DateTime.Now.ToString();
            Write(string.Format("{0}", theHeaderMessage));
            Write(string.Format("- {0}", AppInfo));
            // The extra CRLF leaves a blank line between the header and the entries that follow.
            Write(string.Format("- Begin Processing: {0}\r\n", Timestamp));
        }
        //=====================================================================

        //=====================================================================
        public void WriteTrailer(string theHeaderMessage)
        {
            // Populate the journal log trailer after processing
            string Timestamp = DateTime.Now.ToString();
            Write(string.Format("- End Processing: {0}", Timestamp));
            Write(string.Format("{0}", theHeaderMessage));
        }
        //=====================================================================
    }
}
