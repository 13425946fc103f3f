/*
 * UDP_XCVR_GROUP parses two configuration strings into an array of UDP_XMTR senders, one per
 * "address:port" entry, and an array of UDP_RCVR listeners, one per local port on 0.0.0.0. It then
 * starts, stops or sends through all of them together. Each UDP_RCVR binds a UdpClient and polls
 * it on its own thread, decoding each datagram with TCPIP.DisplayRawPacket and passing the text to
 * ReceiveRoutine. Each UDP_XMTR sends UTF-8 datagrams to its fixed endpoint through
 * Socket.BeginSendTo. The order is construct, Start, any number of Send calls, then Stop.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DRADAVAN;

namespace DRADAVAN
{
    internal class UDP_XCVR_GROUP
    {
        #region Private Variables

        private UDP_RCVR[] m_RCVR;
        private UDP_XMTR[] m_XMTR;

        private bool m_PortSharingEnabled = false;
        private bool m_BroadcastEnabled = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Both flags are stored before the Create calls because those calls pass them to every
        /// transmitter and receiver they build; transmitters are built first.
        /// </summary>
        public UDP_XCVR_GROUP(string theXMTR_Address_List, string theRCVR_Port_List, ReceiveRoutine theReceiveRoutine, bool isPortSharingEnabled = false, bool isBroadcastEnabled = false)
        {
            m_PortSharingEnabled = isPortSharingEnabled;
            m_BroadcastEnabled = isBroadcastEnabled;
            Create_UDP_Transmitters(theXMTR_Address_List);
            Create_UDP_Receivers(theRCVR_Port_List, theReceiveRoutine);
        }

        #endregion

        #region Public Methods

        public void Start()
        {
            Start_UDP_Transmitters();
            Start_UDP_Receivers();
        }
        public void Stop()
        {
            Stop_UDP_Transmitters();
            Stop_UDP_Receivers();
        }

        /// <summary>
        /// Sends the same text to each transmitter in turn. An empty address list leaves m_XMTR
        /// null, so nothing is sent, and a transmitter that is not active skips the message.
        /// </summary>
        public void Send(string theMessage)
        {
            int i, lower, upper;

            if (m_XMTR != null)
            {
                lower = m_XMTR.GetLowerBound(0);
                upper = m_XMTR.GetUpperBound(0);
                for (i = lower; i <= upper; ++i)
                    m_XMTR[i].Send(theMessage);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The list is split on spaces, commas and semicolons, and each piece becomes a receiver on
        /// 0.0.0.0. For example, "8000;8001" gives receivers on ports 8000 and 8001. An empty list
        /// leaves m_RCVR null.
        /// </summary>
        private void Create_UDP_Receivers(string theRCVR_Port_List, ReceiveRoutine theReceiveRoutine)
        {
            Char[] delim1 = new Char[] { ' ', ',', ';' };
            String[] words = theRCVR_Port_List.Split(delim1);
            int theRCVR_Count = 0;

            string theDefault_IP_Address = "0.0.0.0";
            int thePort = 0;

            int lower = words.GetLowerBound(0);
            int upper = words.GetUpperBound(0);

            if (theRCVR_Port_List.Length > 0)
            {
                theRCVR_Count = upper - lower + 1;
                m_RCVR = new UDP_RCVR[theRCVR_Count];

                for (int i = lower; i <= upper; i++)
                {
                    try
                    {
                        // A piece that is not a number becomes port 0 after a message box,
                        // including the empty piece left by adjacent delimiters such as ", ".
                        // Binding to port 0 lets the system pick a free port.
                        thePort = Convert.ToInt32(words[i]);
                    }
                    catch
                    {
                        thePort = 0;
                        MessageBox.Show(string.Format("Port Number[{0}] = {1} is Invalid, Change Configuration File", i, words[i]));
                    }
                    m_RCVR[i] = new UDP_RCVR(theDefault_IP_Address, thePort, theReceiveRoutine, m_PortSharingEnabled, m_BroadcastEnabled);
                }
            }
        }

        private void Create_UDP_Transmitters(string theXMTR_AddressList)
        {
            Char[] delim1 = new Char[] { ' ', ',', ';' };
            Char[] delim2 = new Char[] { ':' };
            String[] strXMTR_Address_List = theXMTR_AddressList.Split(delim1);
            String[] strIP_Addr_Port;
            string theIPAddress;
            int thePort;

            // Create the array of UDP_Xmtrs
            int lower = strXMTR_Address_List.GetLowerBound(0);
            int upper = strXMTR_Address_List.GetUpperBound(0);
            if (theXMTR_AddressList.Length > 0)
            {
                m_XMTR = new UDP_XMTR[upper - lower + 1];
                for (int i = lower; i <= upper; i++)
                {
                    strIP_Addr_Port = strXMTR_Address_List[i].Split(delim2);
                    theIPAddress = strIP_Addr_Port[0];
                    try
                    {
                        thePort = Convert.ToInt32(strIP_Addr_Port[1]);
                    }
                    catch
                    {
                        thePort = 0;
                    }
                    // The address text is not checked here. UDP_XMTR.Start parses it and throws on
                    // anything that is not an IP literal, and that exception leaves the group's
                    // Start before the remaining transmitters and all receivers are started.
                    m_XMTR[i] = new UDP_XMTR(theIPAddress, thePort, m_PortSharingEnabled, m_BroadcastEnabled);
                }
            }
        }

        private void Start_UDP_Receivers()
        {
            if (m_RCVR != null)
            {
                int lower = m_RCVR.GetLowerBound(0);
                int upper = m_RCVR.GetUpperBound(0);
                for (int i = lower; i <= upper; ++i)
                    m_RCVR[i].Start();
            }
        }

        /// <summary>
        /// Each receiver's Stop waits for its thread, so this returns only after every polling loop
        /// has seen its flag.
        /// </summary>
        private void Stop_UDP_Receivers()
        {
            if (m_RCVR != null)
            {
                int lower = m_RCVR.GetLowerBound(0);
                int upper = m_RCVR.GetUpperBound(0);
                for (int i = lower; i <= upper; ++i)
                    m_RCVR[i].Stop();
            }
        }

        private void Start_UDP_Transmitters()
        {
            if (m_XMTR != null)
            {
                int lower = m_XMTR.GetLowerBound(0);
                int upper = m_XMTR.GetUpperBound(0);
                for (int i = lower; i <= upper; ++i)
                    m_XMTR[i].Start();
            }
        }
        private void Stop_UDP_Transmitters()
        {
            if (m_XMTR != null)
            {
                int lower = m_XMTR.GetLowerBound(0);
                int upper = m_XMTR.GetUpperBound(0);
                for (int i = lower; i <= upper; ++i)
                    m_XMTR[i].Stop();
            }
        }
        #endregion
    }

    internal class UDP_RCVR
    {
        #region Private Variables

        private const string c_Default_IP_Address = "127.0.0.1";
        private const int    c_DefaultPort = 8000;

        private string m_IP_Address;
        private int m_Port;

        private IP_Status m_IP_Status;
        private string m_Message = "";

        private ReceiveRoutine m_ReceiveRoutine;
        private NotifyRoutine m_NotifyRoutine;

        /// <summary>
        /// Stop sets this on the caller's thread, and the listener loop reads it only when no
        /// datagram is waiting.
        /// </summary>
        private bool m_TerminateReceiver;
        private bool m_PortSharingEnabled = false;
        private bool m_BroadcastEnabled = false;

        private IPEndPoint m_ReceiverIPEndPoint;
        private UdpClient m_UDP_Receiver;
        private Thread m_ListenerThread;

        private byte[] m_ReceiveBuffer;
        #endregion

        #region Public Properties

        public IP_Status IPStatus
        {
            get { return m_IP_Status; }
            set { m_IP_Status = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public string IPADDR { get { return m_IP_Address; } set { m_IP_Address = value; } }

        public int Port { get { return m_Port; } set { m_Port = value; } }


        public ReceiveRoutine ReceiveRoutine { get { return m_ReceiveRoutine; } set { m_ReceiveRoutine = value; } }

        public NotifyRoutine NotifyRoutine { get { return m_NotifyRoutine; } set { m_NotifyRoutine = value; } }

        #endregion

        #region Constructors

        public UDP_RCVR()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
            ReceiveRoutine = null;
        }

        public UDP_RCVR(string theReceiver_IP_Address, int theReceiverPort, ReceiveRoutine theReceiveRoutine, bool isPortSharingEnabled = false, bool isBroadcastEnabled = false)
        {
            m_IP_Address = theReceiver_IP_Address;
            m_Port = theReceiverPort;
            m_ReceiveRoutine = theReceiveRoutine;
            m_PortSharingEnabled = isPortSharingEnabled;
            m_BroadcastEnabled = isBroadcastEnabled;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns 0 and stores the dialog's address and port on OK, or 1 on cancel. The values
        /// apply at the next Start.
        /// </summary>
        public int Configure(string theCaption = "RCVR")
        {
            int theResult;
            Dialog_IP_Settings theDialog = new Dialog_IP_Settings();
            theDialog.Text += string.Format(" {0}", theCaption);
            if (theDialog.ShowDialog() == DialogResult.OK)
            {
                IPADDR = theDialog.IP_Address;
                Port = theDialog.IP_Port;
                theResult = 0;
            }
            else
            {
                theResult = 1;
            }

            return theResult;
        }

        /// <summary>
        /// Always returns 0. A failed parse, option or bind shows only as IP_Error, with the client
        /// closed and no thread started. IPADDR must be an IP literal.
        /// </summary>
        public int Start()
        {
            m_TerminateReceiver = false;

            try
            {
                m_ReceiverIPEndPoint = new IPEndPoint(IPAddress.Parse(m_IP_Address), m_Port);
                m_UDP_Receiver = new UdpClient();

                // Without the next two statement any other process can bind to hte same port and recieve the same packet
                // When sharing is disabled, exclusive use must be set before Bind, because it
                // cannot be changed after the socket is bound.
                m_UDP_Receiver.Client.ExclusiveAddressUse = !m_PortSharingEnabled;
                // Sharing the port also needs address reuse on each socket that binds it.
                m_UDP_Receiver.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, m_PortSharingEnabled);
                m_UDP_Receiver.Client.Bind(m_ReceiverIPEndPoint);

                // The thread is started only after a successful bind, since it reads from the
                // bound client.
                m_ListenerThread = new Thread(new ThreadStart(UDP_ServerReceive));
                m_ListenerThread.Name = string.Format("UDP Listen Port {0}", m_Port);
                m_ListenerThread.Start();

                m_IP_Status = IP_Status.IP_UDP_Active;
            }
            catch
            {
                m_IP_Status = IP_Status.IP_Error;
                if (m_UDP_Receiver != null) m_UDP_Receiver.Close();
            }

            return 0;
        }

        /// <summary>
        /// Sets the flag and waits for the listener thread to close the socket on its next idle
        /// poll. A ReceiveRoutine call in progress delays this. Without a thread, only the status
        /// changes.
        /// </summary>
        public int Stop()
        {
            m_TerminateReceiver = true;
            if (m_ListenerThread != null)
            {
                m_ListenerThread.Join();
                m_ListenerThread = null;
            }
            m_IP_Status = IP_Status.IP_Inactive;
            return 0;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Polls Available instead of blocking in Receive, so the terminate flag is checked between
        /// datagrams. The 1 ms sleep keeps the idle loop from spinning. A socket error ends the
        /// loop through the outer catch with IP_Inactive.
        /// </summary>
        private void UDP_ServerReceive()
        {
            try
            {
                while (true)
                {
                    if (m_UDP_Receiver.Available > 0)
                    {
                        // Receive overwrites m_ReceiverIPEndPoint with the sender's endpoint, so
                        // after the first datagram it holds the last sender, not the bound
                        // address.
                        m_ReceiveBuffer = m_UDP_Receiver.Receive(ref m_ReceiverIPEndPoint);
                        // A datagram that ReceiveRoutine fails on is dropped; listening goes on.
                        try { ProcessReceivedData(ref m_ReceiveBuffer); }
                        catch { }
                    }
                    else
                    {
                        if (m_TerminateReceiver)
                        {
                            m_UDP_Receiver.Close();
                            break;
                        }
                        Thread.Sleep(1);
                    }
                }
            }
            catch
            {
                m_IP_Status = IP_Status.IP_Inactive;
                m_UDP_Receiver.Close();
            }
        }


        /// <summary>
        /// ReceiveRoutine must be set, or each datagram is dropped. It is called on the listener
        /// thread, so UI handlers must marshal to the form thread.
        /// </summary>
        private void ProcessReceivedData(ref byte[] theBuffer)
        {
            // A datagram under two bytes, or under 12 bytes with a zero second byte, makes
            // DisplayRawPacket throw, and the caller's catch drops it.
            string displayMessage = TCPIP.DisplayRawPacket(ref theBuffer, theBuffer.Length);
			m_ReceiveRoutine(displayMessage);
			return;
        }
        #endregion
    }

    internal class UDP_XMTR
    {
        #region Private Variables

        private const string c_Default_IP_Address = "127.0.0.1";
        private const int    c_DefaultPort = 8001;

        private string m_IP_Address;
        private int m_Port;

        private IP_Status m_IP_Status;
        private string m_Message = "";

        private NotifyRoutine m_NotifyRoutine;

        private bool m_PortSharingEnabled = false;
        private bool m_BroadcastEnabled = false;

        private Socket m_Socket;
        private IPEndPoint m_IPEndPoint;
        /// <summary>
        /// Holds the same object as m_IPEndPoint, typed as the EndPoint that BeginSendTo takes.
        /// </summary>
        private EndPoint m_EndPoint;
        private byte[] m_TransmitBuffer;
        #endregion

        #region Public Properties

        public IP_Status IPStatus
        {
            get { return m_IP_Status; }
            set { m_IP_Status = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public string IPADDR { get { return m_IP_Address; } set { m_IP_Address = value; } }

        public NotifyRoutine NotifyRoutine { get { return m_NotifyRoutine; } set { m_NotifyRoutine = value; } }

        public int Port { get { return m_Port; } set { m_Port = value; } }

        #endregion

        #region Constructors
        public UDP_XMTR()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
        }

        public UDP_XMTR(string theSender_IP_Address, int theSenderPort, bool isPortSharingEnabled = false, bool isBroadcastEnabled = false)
        {
            m_IP_Address = theSender_IP_Address;
            m_Port = theSenderPort;
            m_PortSharingEnabled = isPortSharingEnabled;
            m_BroadcastEnabled = isBroadcastEnabled;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns 0 and stores the dialog's values on OK, or 1 on cancel. They apply at the next
        /// Start.
        /// </summary>
        public int Configure(string theCaption = "XMTR")
        {
            int theResult;
            Dialog_IP_Settings theDialog = new Dialog_IP_Settings();
            theDialog.Text += string.Format(" {0}", theCaption);
            if (theDialog.ShowDialog() == DialogResult.OK)
            {
                IPADDR = theDialog.IP_Address;
                Port = theDialog.IP_Port;
                theResult = 0;
            }
            else
            {
                theResult = 1;
            }

            return theResult;
        }

        public int Start()
        {
            // The socket is never bound explicitly; the system picks a local port at the first
            // send. A Start after Stop replaces the closed socket with a new one.
            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            IPAddress ip = IPAddress.Parse(m_IP_Address);
            m_IPEndPoint = new IPEndPoint(ip, m_Port);
            m_EndPoint = m_IPEndPoint;
            m_IP_Status = IP_Status.IP_UDP_Active;

            m_Socket.ExclusiveAddressUse = !m_PortSharingEnabled;
            // Sending to a broadcast address, such as one from TCPIP.GetIPv4_BroadcastAddress, is
            // only allowed with this option on.
            m_Socket.EnableBroadcast = m_BroadcastEnabled;

            return 0;
        }

        /// <summary>
        /// After Close the status is IP_Inactive, so Send does nothing until Start runs again.
        /// </summary>
        public int Stop()
        {
            if (m_Socket != null)
                m_Socket.Close();

            m_IP_Status = IP_Status.IP_Inactive;
            return 0;
        }
        /// <summary>
        /// An empty message is not sent, and only the IP_UDP_Active status sends. If BeginSendTo
        /// fails synchronously, IP_Error is set and every later message is skipped until Start. The
        /// return value is always 0.
        /// </summary>
        public int Send(string theMessage)
        {
            if (theMessage.Length > 0)
            {
                // A new array is taken per message, so a send still in progress keeps its own
                // buffer.
                m_TransmitBuffer = Encoding.UTF8.GetBytes(theMessage);
                switch (m_IP_Status)
                {
                    case IP_Status.IP_UDP_Active:
                        try
                        {   // UDP Transmit Asynchornous
                            m_Socket.BeginSendTo(m_TransmitBuffer, 0, m_TransmitBuffer.Length, SocketFlags.None, m_EndPoint, new AsyncCallback(UDP_ClientSend), null);
                        }
                        catch
                        {
                            m_IP_Status = IP_Status.IP_Error;
                        }
                        break;
                    default:
                        break;
                }
            }
            return 0;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Runs when the asynchronous send completes. EndSendTo rethrows any send error, including
        /// one from a socket closed by Stop, and that sets IP_Inactive, which blocks later sends.
        /// </summary>
        private void UDP_ClientSend(IAsyncResult ar)
        {
            try
            {
                m_Socket.EndSendTo(ar);
            }
            catch
            {
                m_IP_Status = IP_Status.IP_Inactive;
            }
        }
        #endregion
    }
}
