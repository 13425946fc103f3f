/*
 * Connects a TcpClient to the configured address and port, then reads on a background thread and
 * hands each chunk, decoded as ASCII, to ReceiveRoutine. Start, Stop and connection failures
 * report through IPStatus and Message and then call NotifyRoutine. NotifyRoutine is called without
 * a null check, so it must be set before Start or Stop. Send writes to the same stream the reader
 * uses. The call order is Configure or the constructor, then Start, Send, and Stop.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using DRADAVAN;


namespace DRADAVAN
{
    public class TCP_Client
    {
        #region Private Variables
        private const string c_Default_IP_Address = "127.0.0.1";
        private const int c_DefaultPort = 8000;

        private const int c_ReceiveBufferSize = 4096;
        private const int c_TransmitBufferSize = 4096;

        private Thread m_ClientListenerThread;

        private string m_IP_Address;
        private int m_Port;

        // TCP Items
        private TcpClient      m_TcpClient;
        private NetworkStream  m_ClientNetworkStream;

        // AsyncReceiveData Routine
        private ReceiveRoutine  m_ReceiveRoutine;
        private NotifyRoutine   m_NotifyRoutine;

        private IP_Status       m_IP_Status;

        /// <summary>
        /// Send replaces this array with one sized to each message, so the 4096 size only lasts
        /// until the first send.
        /// </summary>
        private byte[]          m_TransmitBuffer = new byte[c_TransmitBufferSize];
        private byte[]          m_ReceiveBuffer = new byte[c_ReceiveBufferSize];
        #endregion

        #region Public Properties
        public TcpClient TcpClient
        {
            get { return m_TcpClient; }
        }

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
        private string m_Message = "";


        public string IPADDR { get { return m_IP_Address; } set { m_IP_Address = value; } }

        public int Port { get { return m_Port; } set { m_Port = value; } }


        public ReceiveRoutine ReceiveRoutine { get { return m_ReceiveRoutine; } set { m_ReceiveRoutine = value; } }

        public NotifyRoutine NotifyRoutine { get { return m_NotifyRoutine; } set { m_NotifyRoutine = value; } }
        #endregion

        #region Constructors
        public TCP_Client()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
            m_ReceiveRoutine = null;
            m_IP_Status = IP_Status.IP_Unknown;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one does not set IPStatus.
        /// </summary>
        public TCP_Client(string theReceiver_IP_Address, int theReceiverPort, ReceiveRoutine theReceiveRoutine)
        {
            m_IP_Address = theReceiver_IP_Address;
            m_Port = theReceiverPort;
            this.ReceiveRoutine = theReceiveRoutine;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns 0 and stores the dialog's address and port on OK, or 1 on cancel. A running
        /// connection keeps its endpoint until Stop and Start.
        /// </summary>
        public int Configure(string theCaption = "CLIENT")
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

        public void Start()
        {
            try
            {
                // This constructor resolves the host and connects synchronously, so Start blocks
                // until it succeeds or fails. A failure reports IP_TCP_UnableToConnect and starts
                // no reader thread.
                m_TcpClient = new TcpClient(m_IP_Address, m_Port);
            }
            catch (Exception e)
            {
                Message = string.Format("Server Not Available: {0}", e.Message);
                IPStatus = IP_Status.IP_TCP_UnableToConnect;
                this.NotifyRoutine();
                return;
            }

            if (!m_TcpClient.Connected)
            {
                IPStatus = IP_Status.IP_TCP_UnableToConnect;
                m_Message = string.Format("Unable to Start TCP Client Port Started on IP={0}, Port={1}", m_IP_Address, m_Port);
                this.NotifyRoutine();
            }
            else
            {
                // The stream must exist before the thread starts, because Receive reads from it at
                // once.
                m_ClientNetworkStream = m_TcpClient.GetStream();
                m_ClientListenerThread = new Thread(new ThreadStart(Receive));
                m_ClientListenerThread.Name = string.Format("TCP Client Receive Port {0}", m_Port);
                m_ClientListenerThread.Start();
                IPStatus = IP_Status.IP_TCP_Connected;
                m_Message = string.Format("TCP Client Port Started on IP={0}, Port={1}", m_IP_Address, m_Port);
                this.NotifyRoutine();
            }
        }

        public void Stop()
        {
            // Closing the stream first ends a Read blocked in Receive with an exception, so that
            // thread calls ReceiveRoutine with "" and leaves its loop. Before Start every
            // reference is null, so only the status change and the notification happen.
            if (m_ClientNetworkStream != null)
                m_ClientNetworkStream.Close();
            if (m_TcpClient != null )
                m_TcpClient.Close();
            if (m_ClientListenerThread != null )
                m_ClientListenerThread.Abort();

            IPStatus = IP_Status.IP_Inactive;
            this.NotifyRoutine();
        }

        public void Send(string theString)
        {
            // Needs a successful Start, since the stream is null before it. ASCII encoding turns
            // each non-ASCII character into "?".
            m_TransmitBuffer = Encoding.ASCII.GetBytes(theString);
            m_ClientNetworkStream.Write(m_TransmitBuffer, 0, m_TransmitBuffer.Length);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// After a disconnect or error, Read returns 0 or throws: ReceiveRoutine is called once
        /// with "" and the loop ends.
        /// </summary>
        private void Receive()
        {
            m_ReceiveBuffer = new byte[c_ReceiveBufferSize];
            while ( true)
            {
                int bytesRead;
                try
                {
                    // TCP keeps no message boundaries, so one send from the peer may reach
                    // ReceiveRoutine in several calls, or several sends in one call. At most 4096
                    // bytes are handed over at a time.
                    bytesRead = m_ClientNetworkStream.Read(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length);
                }
                catch
                {
                    bytesRead = 0;
                }
                string incomingMessage;
                if (bytesRead > 0)
                    incomingMessage = Encoding.ASCII.GetString(m_ReceiveBuffer, 0, bytesRead);
                else
                    incomingMessage = "";

                if (m_ReceiveRoutine != null)
                    m_ReceiveRoutine(incomingMessage);
                if (bytesRead == 0) break;
            }
        }
    #endregion
    }
}
