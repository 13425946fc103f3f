/*
 * Exercises the TCP server and client, the UDP transmitter and receiver, and the UDP group on
 * loopback, with the test's thread acting as the WinForms message loop through Form_Host.Pump.
 * Each test takes a port the system has just reported free and hands the same port to both ends.
 * The receive routines record what arrives and return 0, and the assertions wait on those records.
 * The last test drives the modal Configure dialog from a timer.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

using DRADAVAN;

namespace FLDIGI_UDP.Tests
{
    /// <summary>
    /// The TCP and UDP classes on loopback, and their Configure dialog.
    /// </summary>
    public class Network_Tests
    {
        /// <summary>
        /// Checks the condition up to 100 times, pumping 50 ms between checks, so it waits about 5
        /// s at most. It then asserts the condition once more, so a timeout fails the test instead
        /// of hanging it.
        /// </summary>
        private static void Wait_Until(Func<bool> theCondition)
        {
            for (int i = 0; i < 100 && !theCondition(); i++) Form_Host.Pump(50);
            Assert.True(theCondition());
        }

        [Fact]
        public void Tcp_Client_And_Server_Exchange_Messages()
        {
            // Free_Tcp_Port binds a listener to port 0, reads the port the system assigned and
            // releases it. The port is free at that moment but not held.
            int ThePort = Form_Host.Free_Tcp_Port();
            string TheServerText = "", TheClientText = "";
            int TheClientEnds = 0;
            // The server's text is appended rather than replaced, so a message delivered twice
            // would make the equality check fail.
            TCP_Server TheServer = new TCP_Server("127.0.0.1", ThePort, s => { TheServerText += s; return 0; });
            TheServer.NotifyRoutine = () => { };
            // The client's routine treats an empty string as the end of the connection and counts
            // those ends separately from the text.
            TCP_Client TheClient = new TCP_Client("127.0.0.1", ThePort, s => { TheClientText += s; if (s == "") TheClientEnds++; return 0; });
            TheClient.NotifyRoutine = () => { };

            TheServer.Start();
            // The server listens from its own thread, so the client tries until it is there.
            for (int i = 0; i < 50 && TheClient.IPStatus != IP_Status.IP_TCP_Connected; i++)
            {
                Form_Host.Pump(50);
                // Start is retried after each 50 ms pump until the status reads connected, for at
                // most 50 tries (about 2.5 s).
                TheClient.Start();
            }
            TheClient.Send("CQ DE W1AW");
            Wait_Until(() => TheServerText == "CQ DE W1AW");
            TheServer.Send("QSL");
            Wait_Until(() => TheClientText == "QSL");

            // Stopping the server closes the connection: the client hears it end once.
            TheServer.Stop();
            // Checked without pumping, so Stop must set the status before it returns.
            Assert.Equal(IP_Status.IP_Inactive, TheServer.IPStatus);
            Wait_Until(() => TheClientEnds > 0);
            // Gives a second end notice 300 ms to arrive after the first, so the next check proves
            // that exactly one was delivered.
            Form_Host.Pump(300);
            Assert.Equal(1, TheClientEnds);
            TheClient.Stop();
        }

        [Fact]
        public void Tcp_Client_Without_Server_Reports_It()
        {
            // No receive routine is given because nothing is meant to connect. No listener holds
            // this port.
            TCP_Client TheClient = new TCP_Client("127.0.0.1", Form_Host.Free_Tcp_Port(), null);
            TheClient.NotifyRoutine = () => { };

            TheClient.Start();

            // Asserted straight after Start with no pumping, so the failed connect is reported
            // synchronously.
            Assert.Equal(IP_Status.IP_TCP_UnableToConnect, TheClient.IPStatus);
            Assert.StartsWith("Server Not Available", TheClient.Message);
        }

        [Fact]
        public void Udp_Transmitter_Reaches_Receiver()
        {
            int ThePort;
            // The probe binds loopback port 0 to learn a free UDP port and releases it when the
            // using block ends, so the receiver can bind it.
            using (UdpClient TheProbe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) ThePort = Form_Host.Port(TheProbe);
            string TheText = null;
            // A datagram that the receive routine fails on leaves the receiver listening.
            UDP_RCVR TheReceiver = new UDP_RCVR("127.0.0.1", ThePort, s => { if (s == "QRM") throw new InvalidOperationException(); TheText = s; return 0; });
            UDP_XMTR TheTransmitter = new UDP_XMTR("127.0.0.1", ThePort);

            TheReceiver.Start();
            TheTransmitter.Start();
            TheTransmitter.Send("QRM");
            // Lets the throwing datagram be handled before the second one is sent.
            Form_Host.Pump(200);
            TheTransmitter.Send("73 DE W1AW");
            Wait_Until(() => TheText == "73 DE W1AW");

            TheTransmitter.Stop();
            TheReceiver.Stop();
            Assert.Equal(IP_Status.IP_Inactive, TheReceiver.IPStatus);
        }

        [Fact]
        public void Udp_Group_Broadcasts_And_Shares_Its_Port()
        {
            int ThePort;
            using (UdpClient TheProbe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) ThePort = Form_Host.Port(TheProbe);
            string TheFirst = null, TheSecond = null;
            // The group sends to the loopback broadcast address on the same port it listens on.
            UDP_XCVR_GROUP TheGroup = new UDP_XCVR_GROUP("127.255.255.255:" + ThePort, ThePort.ToString(), s => { TheFirst = s; return 0; }, true, true);
            // Binds the port the group already holds, on all addresses. The next assertion
            // requires this bind to succeed.
            UDP_RCVR TheSharer = new UDP_RCVR("0.0.0.0", ThePort, s => { TheSecond = s; return 0; }, true);

            TheGroup.Start();
            TheSharer.Start();
            Assert.Equal(IP_Status.IP_UDP_Active, TheSharer.IPStatus);
            TheGroup.Send("CQ");
            // Only one of the two sockets sharing the port has to see the datagram.
            Wait_Until(() => TheFirst == "CQ" || TheSecond == "CQ");

            TheSharer.Stop();
            TheGroup.Stop();
        }

        [Fact]
        public void Configure_Takes_The_Address_And_Port_Typed_Into_The_Dialog()
        {
            UDP_XMTR TheTransmitter = new UDP_XMTR();
            // Configure blocks in the dialog's modal message loop, so a WinForms timer started
            // beforehand is what fills in and confirms the dialog.
            Timer TheTyping = new Timer();
            TheTyping.Interval = 200;
            TheTyping.Tick += (theSender, e) =>
            {
                foreach (Form TheDialog in Application.OpenForms)
                {
                    if (!(TheDialog is Dialog_IP_Settings)) continue;
                    // Stopped first, so later ticks cannot act on the dialog again.
                    TheTyping.Stop();
                    Assert.Equal("IP Settings XMTR", TheDialog.Text);
                    Form_Host.Find<TextBox>(TheDialog, "TB_IP_Address").Text = "10.1.2.3";
                    Form_Host.Find<NumericUpDown>(TheDialog, "NUD_IP_Port").Value = 4321;
                    // Clicking OK closes the dialog and lets Configure return with the typed
                    // values applied.
                    Form_Host.Find<Button>(TheDialog, "B_OK").PerformClick();
                    return;
                }
            };
            TheTyping.Start();

            Assert.Equal(0, TheTransmitter.Configure());
            Assert.Equal("10.1.2.3", TheTransmitter.IPADDR);
            Assert.Equal(4321, TheTransmitter.Port);
        }
    }
}
