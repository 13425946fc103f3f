/*
 * Converts a command plus an optional name and message to and from one byte buffer: three 32-bit
 * integers in the machine's byte order (command, name byte count, message byte count) at offsets
 * 0, 4 and 8, then the UTF-8 name bytes and then the message bytes.
 */
using System;
using System.Text;

namespace DRADAVAN
{
    public class DataGram
    {
        public DataGramCommand m_Command;
        public string m_Name;
        public string m_Message;

        public DataGram()
        {
            m_Command = DataGramCommand.None;
            m_Name = null;
            m_Message = null;
        }

        /// <summary>
        /// A zero length yields null, so an empty string sent through ToBuffer arrives here as
        /// null.
        /// </summary>
        public DataGram(byte[] theBuffer)
        {
            m_Command = (DataGramCommand)BitConverter.ToInt32(theBuffer, 0);
            int nameLen = BitConverter.ToInt32(theBuffer, 4);
            int messageLen = BitConverter.ToInt32(theBuffer, 8);
            if (nameLen > 0)
                m_Name = Encoding.UTF8.GetString(theBuffer, 12, nameLen);
            else
                m_Name = null;
            // The message follows the name at 12 plus the name's byte count; a name "ab" puts it
            // at offset 14.
            if (messageLen > 0)
                m_Message = Encoding.UTF8.GetString(theBuffer, 12 + nameLen, messageLen);
            else
                m_Message = null;
        }

        /// <summary>
        /// A null string is written as length 0 followed by no bytes.
        /// </summary>
        public byte[] ToBuffer()
        {
            // create the byte list
            System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();

            // add the command - "int 32"
            bytes.AddRange(BitConverter.GetBytes(((Int32)m_Command)));

            // add the lengths - "int32"
            if (m_Name != null)
                bytes.AddRange(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(m_Name)));
            else
                bytes.AddRange(BitConverter.GetBytes(0));
            if (m_Message != null)
                bytes.AddRange(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(m_Message)));
            else
                bytes.AddRange(BitConverter.GetBytes(0));

            // add UTF-8 coded message - "string" stored in a byte[] -  variable length
            if (m_Name != null)
                bytes.AddRange(Encoding.UTF8.GetBytes(m_Name));
            if (m_Message != null)
                bytes.AddRange(Encoding.UTF8.GetBytes(m_Message));

            // return the buffer
            return bytes.ToArray();
        }
    }
}
