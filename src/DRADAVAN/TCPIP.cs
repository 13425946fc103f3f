/*
 * Static helpers for the socket classes. They derive a classful broadcast address, pick a local
 * IPv4 or IPv6 address from the host's DNS entries, and turn "host:port" text into an IPEndPoint.
 * They also render status values, raw buffers and bytes as text. The methods share no state, and
 * ShowSocketStatus is the only one that needs an instance. DisplayRawPacket is the decoder the UDP
 * receivers apply to each datagram.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace DRADAVAN
{
    public class TCPIP
    {
        #region Public Methods

        public static IPAddress GetIPv4_BroadcastAddress(IPAddress theIPAddress)
        {
            IPAddress result;
            if (theIPAddress == null)
                result = IPAddress.Broadcast;
            else
            {
                byte ipv4 = theIPAddress.GetAddressBytes()[0];
                if (ipv4 < 128)
                {   // Class A: 1.0.0.0 – 126.255.255.255
                    result = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", theIPAddress.GetAddressBytes()[0], 255, 255, 255));
                }
                else if (ipv4 < 192)
                { // Class B: 128.0.0.0 – 191.255.255.255
                    result = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", theIPAddress.GetAddressBytes()[0], theIPAddress.GetAddressBytes()[1], 255, 255));
                }
                else if (ipv4 <224)
                { // Class C: 192.0.0.0 – 223.255.255.255
                    result = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", theIPAddress.GetAddressBytes()[0], theIPAddress.GetAddressBytes()[1], theIPAddress.GetAddressBytes()[2], 255));
                }
                else
                { // Class D: 224.0.0.0 – 239.255.255.255  also valid for class E: 240.0.0.0 – 255.255.255.255
                    result = IPAddress.Parse(string.Format("{0}.{1}.{2}.{3}", theIPAddress.GetAddressBytes()[0], theIPAddress.GetAddressBytes()[1], theIPAddress.GetAddressBytes()[2], theIPAddress.GetAddressBytes()[3]));
                }
            }
            return result;
        }

        public static IPAddress GetPrimaryIPv4_IP_Address()
        {
            string strHostName = Dns.GetHostName();
            IPAddress[] addresslist = Dns.GetHostAddresses(strHostName);
            IPAddress adr, thePrimaryAddress;
            thePrimaryAddress = null;
            byte[] bytes;
            AddressFamily addressFamily;

            int count = addresslist.Length;
            for (int i = 0; i < count; ++i)
            {
                adr = addresslist[i];
                bytes = adr.GetAddressBytes();
                addressFamily = adr.AddressFamily;

                if (addressFamily == AddressFamily.InterNetwork)
                {
                    if (thePrimaryAddress == null)
                    {
                        thePrimaryAddress = adr;
                    }

                    if (bytes[3] > 1)
                    {
                        thePrimaryAddress = adr;
                    }
                }
            }

            return thePrimaryAddress;
        }

        /// <summary>
        /// Returns the first IPv6 address in the host's DNS list, or null when there is none; no
        /// address is preferred over another.
        /// </summary>
        public static IPAddress GetPrimaryIPv6_IP_Address()
        {
            string strHostName = Dns.GetHostName();
            IPAddress[] addresslist = Dns.GetHostAddresses(strHostName);
            IPAddress adr, thePrimaryAddress;
            thePrimaryAddress = null;

            AddressFamily addressFamily;

            int count = addresslist.Length;
            for (int i = 0; i < count; ++i)
            {
                adr = addresslist[i];
                addressFamily = adr.AddressFamily;


                if (addressFamily == AddressFamily.InterNetworkV6)
                {
                    if (thePrimaryAddress == null)
                    {
                        thePrimaryAddress = adr;
                    }
                }
            }

            return thePrimaryAddress;
        }

        public static IPEndPoint GetIPEndPoint(string theIPEndpointAddressAndPort)
        {
            /* This routine converts a raw string to an IPEndpoint structure for use with a socket.
                   */

            IPEndPoint theEndpoint = new IPEndPoint(0, 0);
            IPAddress[] theIPAddress;
            IPAddress thisIP;
            string strIPAddress, strPort;

            int position = theIPEndpointAddressAndPort.IndexOf(':');
            if (position < 0)
            {
                // there's no port number in the address
                strIPAddress = theIPEndpointAddressAndPort;
                theEndpoint.Port = 23;
            }
            else
            {
                // there might be a port number in the address
                strIPAddress = theIPEndpointAddressAndPort.Substring(0, position);
                try
                {
                    strPort = theIPEndpointAddressAndPort.Substring(position + 1);
                    // The Port setter rejects values outside 0–65535, which also lands in the
                    // catch, so "host:70000" gets port 23.
                    theEndpoint.Port = Convert.ToInt32(strPort);
                }
                catch
                {
                    theEndpoint.Port = 23;
                }
            }

            // We now need to decide if the text is an IPv4 address (e.g. xxx.xxx.xxx.xxx) or alphanumeric DNS name.
            if (IPAddress.TryParse(strIPAddress, out thisIP))
            {
                theEndpoint.Address = thisIP;
            }
            else
            {
                // do the name lookup to get an IP address
                try
                {
                    // A name is resolved by DNS and the first returned address is used, which may
                    // be IPv4 or IPv6. A failed lookup or an empty result throws into the catch,
                    // and the method returns null.
                    theIPAddress = System.Net.Dns.GetHostAddresses(strIPAddress);
                    theEndpoint.Address = theIPAddress[0];
                }
                catch
                {
                    return null;
                }
            }
            return theEndpoint;
        }

        /// <summary>
        /// Each listed IP_Status member maps to a label; any other value gives "ERROR".
        /// </summary>
        public static string Show_IP_Status(IP_Status theIP_Status)
        {
            string temp;
            switch (theIP_Status)
            {
                case IP_Status.IP_Inactive:
                    temp = "Inactive";
                    break;
                case IP_Status.IP_UDP_Active:
                    temp = "UDP Active";
                    break;
                case IP_Status.IP_TCP_Active:
                    temp = "TCP Active";
                    break;
                case IP_Status.IP_TCP_Connected:
                    temp = "TCP Connected";
                    break;
                case IP_Status.IP_TCP_UnableToConnect:
                    temp = "TCP Unable to Connect";
                    break;
                case IP_Status.IP_Error:
                    temp = "IP Error";
                    break;
                case IP_Status.IP_Unknown:
                    temp = "Unknown";
                    break;
                default:
                    temp = "ERROR";
                    break;
            }
            return temp;
        }

        /// <summary>
        /// With a positive length and a zero second byte, the first 12 bytes are skipped and only
        /// the rest is decoded as UTF-8. Otherwise the first theBufferLength bytes are decoded. A
        /// length of 0 or less gives "". A positive length needs at least two bytes in the buffer,
        /// and a zero second byte needs a length of at least 12, or the call throws.
        /// </summary>
        public static string DisplayRawPacket(ref byte[] theBuffer, int theBufferLength)
        {
            string displayString;
            if (theBufferLength > 0)
            {
                if (theBuffer[1] == 0)
                    displayString = Encoding.UTF8.GetString(theBuffer, 12, theBufferLength - 12);
                else
                    displayString = Encoding.UTF8.GetString(theBuffer, 0, theBufferLength);
            }
            else
            {
                displayString = "";
            }

            return displayString;
        }

        /// <summary>
        /// Splits the byte into its high and low nibble and looks each one up in the digit string.
        /// For example, 0xA7 gives 10 and 7, so the result is "A7", always two uppercase
        /// characters.
        /// </summary>
        public static string ConvertToHex(byte theByte)
        {
            int NibbleHi, NibbleLo; string theHexString = "";
            NibbleHi = (theByte & 0xF0) >> 4; NibbleLo = (theByte & 0x0F);
            theHexString += ("0123456789ABCDEF").Substring(NibbleHi, 1);
            theHexString += ("0123456789ABCDEF").Substring(NibbleLo, 1);
            return theHexString;
        }

        /// <summary>
        /// In the default unchecked context, each char is cast to a byte, keeping its low 8 bits,
        /// and written as two hex digits. So "AB" gives "4142", and "" gives "".
        /// </summary>
        public static string ConvertToHex(string theString)
        {
            string hexString = "";
            char[] strChar;
            byte b;
            for (int i = 0; i < theString.Length; i++)
            {
                strChar = theString.ToCharArray(i, 1);
                b = (byte)strChar[0];
                hexString += ConvertToHex(b);
            }

            return hexString;
        }

        /// <summary>
        /// Builds a line such as "IP Status = Stream Tcp Conn " from the socket's type, protocol
        /// and Connected flag, and a null socket gives "IP Status =". Connected reflects the state
        /// as of the socket's last operation.
        /// </summary>
        public string ShowSocketStatus(Socket theSocket)
        {
            string str = "IP Status =";
            if (theSocket != null)
            {
                str = str + " " + theSocket.SocketType.ToString();
                str = str + " " + theSocket.ProtocolType.ToString();
                if (theSocket.Connected)
                    str += " Conn ";
                else
                    str += " Disc ";
            }
            return str;
        }

        public static string DisplayDataGram(ref byte[] theReceiveBuffer)
        {
            DataGram theDataGram = new DataGram(theReceiveBuffer);
            string theString = string.Format("Command={0}, Name={1}, Message={2}\r\n", theDataGram.m_Command, theDataGram.m_Name, theDataGram.m_Message);
            return theString;
        }

        /// <summary>
        /// Decodes the whole buffer as UTF-8 and returns the text through the end of the first
        /// element after a "&lt;?" … "?&gt;" pair. A slash is inserted after the "&lt;" of the
        /// copied opening tag to build the end marker. For &lt;?xml
        /// version="1.0"?&gt;&lt;contact&gt;…&lt;/contact&gt; followed by more bytes, the result
        /// stops right after &lt;/contact&gt;. If any marker is missing, the result is "".
        /// </summary>
        public static string DisplayN1MM(ref byte[] theBuffer)
        {
            string theString = "";
            string temp = Encoding.UTF8.GetString(theBuffer, 0, theBuffer.Length);
            int startPosition, endPosition;

            string theMarker;
            startPosition = 0;

            theMarker = "<?";
            startPosition = temp.IndexOf(theMarker, startPosition);
            if (startPosition < 0) return theString;
            startPosition += theMarker.Length;

            theMarker = "?>";
            startPosition = temp.IndexOf(theMarker, startPosition);
            if (startPosition < 0) return theString;
            startPosition += theMarker.Length;

            theMarker = "<";
            startPosition = temp.IndexOf(theMarker, startPosition);
            if (startPosition < 0) return theString;
            // endPosition temporarily records where the opening tag starts, so the tag can be cut
            // out once its ">" is found.
            endPosition = startPosition;
            startPosition += theMarker.Length;

            theMarker = ">";
            startPosition = temp.IndexOf(theMarker, startPosition);
            if (startPosition < 0) return theString;
            startPosition += theMarker.Length;

            string UserCode = temp.Substring(endPosition, startPosition - endPosition);
            string theEndMarker = UserCode.Substring(0, 1) + "/" + UserCode.Substring(1);
            theMarker = theEndMarker;

            startPosition = temp.IndexOf(theMarker, startPosition);
            if (startPosition < 0) return theString;
            startPosition += theMarker.Length;

            theString = temp.Substring(0, startPosition);
            return theString;
        }

        #endregion
    }
}
