/*
 * Serves a single TCP client on the configured address and port. Start creates the listener and a
 * background thread, which binds, accepts one connection, and passes each received chunk, decoded
 * as ASCII, to ReceiveRoutine. When that client disconnects, the thread closes it, stops the
 * listener and ends, so another client needs a new Start. Status goes out through IPStatus,
 * Message and NotifyRoutine. NotifyRoutine is called without a null check and must be set before
 * Start. Send writes to the accepted client's stream.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DRADAVAN;

namespace DRADAVAN
{
    public class TCP_Server
    {
        #region Private Variables
        /// <summary>
        /// The default listens on every local IPv4 interface.
        /// </summary>
        private const string c_Default_IP_Address = "0.0.0.0";
        private const int c_DefaultPort = 8000;
        private const int c_ReceiveBufferSize = 4096;
        private const int c_TransmitBufferSize = 4096;

        private TcpListener     m_TCP_ServerListener;
        private TcpClient       m_TCP_ServerClient;
        private NetworkStream   m_TCP_ServerReceiveStream;

        private string          m_IP_Address;
        private int             m_Port;

        private IPEndPoint      m_IPEndPoint;
        private byte[]          m_ReceiveBuffer;
        private byte[]          m_TransmitBuffer;
        private Thread          m_ServerListenerThread;

        private ReceiveRoutine  m_ReceiveRoutine;
        private NotifyRoutine   m_NotifyRoutine;

        private IP_Status       m_IP_Status;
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
        private string m_Message = "";


        public string IPADDR { get { return m_IP_Address; } set { m_IP_Address = value; } }
        
        public int Port { get { return m_Port; } set { m_Port = value; } }


        public ReceiveRoutine ReceiveRoutine { get { return m_ReceiveRoutine; } set { m_ReceiveRoutine = value; } }

        public NotifyRoutine NotifyRoutine { get { return m_NotifyRoutine; } set { m_NotifyRoutine = value; } }
        #endregion

        #region Constructors
        public TCP_Server()
        {
            m_IP_Address = c_Default_IP_Address;
            m_Port = c_DefaultPort;
            m_ReceiveRoutine = null;
        }
        public TCP_Server(string theReceiver_IP_Address, int theReceiverPort, ReceiveRoutine theReceiveRoutine)
        {
            m_IP_Address = theReceiver_IP_Address;
            m_Port = theReceiverPort;
            this.ReceiveRoutine = theReceiveRoutine;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns 0 and stores the dialog's address and port on OK, or 1 on cancel. The new values
        /// take effect at the next Start.
        /// </summary>
        public int Configure(string theCaption = "SERVER")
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
            try
            {
                // The address must be an IP literal, not a host name. A parse failure lands in the
                // catch, sets IP_Error and returns 1. Binding happens later on the thread, so a
                // return of 0 does not prove the port was free.
                m_IPEndPoint = new IPEndPoint(IPAddress.Parse(m_IP_Address), m_Port);
                m_TCP_ServerListener = new TcpListener(m_IPEndPoint);
                m_ServerListenerThread = new Thread(new ThreadStart(Listen));
                m_ServerListenerThread.Name = string.Format("TCP Listen Port {0}", m_Port);
                m_ServerListenerThread.Start();
                m_IP_Status = IP_Status.IP_TCP_Active;
                m_Message = string.Format("TCP Listen Port Started on IP={0}, Port={1}", m_IP_Address, m_Port);
                this.NotifyRoutine();
            }
            catch (Exception e)
            {
                m_IP_Status = IP_Status.IP_Error;
                m_Message = string.Format("TCP Listen Port Not Started: {0}", e.Message);
                this.NotifyRoutine();
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Stop needs Start to have created the listener, or it throws on null. The abort ends a
        /// thread blocked in AcceptTcpClient or Read, and a connected client is then closed.
        /// </summary>
        public int Stop()
        {
            m_TCP_ServerListener.Stop();
            if (m_ServerListenerThread != null)
                m_ServerListenerThread.Abort();
            if (m_TCP_ServerReceiveStream != null)
                m_TCP_ServerReceiveStream.Close();
            if (m_TCP_ServerClient != null)
                m_TCP_ServerClient.Close();
            m_IP_Status = IP_Status.IP_Inactive;
            m_Message = string.Format("TCP Listen Port Stopped");
            this.NotifyRoutine();
            return 0;
        }

        #endregion

        #region Private Methods

        private void Listen()
        {
            m_ReceiveBuffer = new byte[c_ReceiveBufferSize];
            int i;
            string Str;

            // Start the new TCP Server
            try
            {
                // Binding can fail here, for example when the port is already in use. That is
                // reported as "Duplicate Server" with IP_Error, and the thread ends.
                m_TCP_ServerListener.Start();
            }
            catch (Exception e)
            {
                Message = string.Format("Duplicate Server: {0}", e.Message);
                IPStatus = IP_Status.IP_Error;
                this.NotifyRoutine();
                return;
            }
            // This second notification follows the one Start sent, and Message still holds Start's
            // text.
            m_IP_Status = IP_Status.IP_TCP_Active;
            this.NotifyRoutine();

            while (true)
            {
                m_TCP_ServerClient = m_TCP_ServerListener.AcceptTcpClient();
                m_IP_Status = IP_Status.IP_TCP_Connected;
                m_Message = string.Format("TCP Listen Port Connected on IP={0}, Port={1}", m_IP_Address, m_Port);
                this.NotifyRoutine();

                m_TCP_ServerReceiveStream = m_TCP_ServerClient.GetStream();
                // A client that resets or drops the connection ends the reads as a disconnect.
                try
                {
                    // Read returns 0 when the client closes cleanly, which ends this loop. Chunks
                    // of up to 4096 bytes are passed on as they arrive, with no message
                    // boundaries.
                    while ((i = m_TCP_ServerReceiveStream.Read(m_ReceiveBuffer, 0, m_ReceiveBuffer.Length)) != 0)
                    {
                        Str = Encoding.ASCII.GetString(m_ReceiveBuffer, 0, i);
                        if (m_ReceiveRoutine != null)
                            m_ReceiveRoutine(Str);
                    }
                }
                catch (System.IO.IOException)
                {
                }
                // The listener is stopped after this one client, and the break makes the outer
                // loop run only once.
                m_IP_Status = IP_Status.IP_TCP_Active;
                m_TCP_ServerClient.Close();
                m_TCP_ServerListener.Stop();
                m_Message = string.Format("TCP Listen Port Disconnected");
                this.NotifyRoutine();
                break;
            }
        }
        /// <summary>
        /// Needs a client accepted by Listen, because the stream is null until then.
        /// </summary>
        public void Send(string theString)
        {
            m_TransmitBuffer = Encoding.ASCII.GetBytes(theString);
            m_TCP_ServerReceiveStream.Write(m_TransmitBuffer, 0, m_TransmitBuffer.Length);
        }
        #endregion
    }
}
