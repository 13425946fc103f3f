/*
 * Runs the program's main form against a real fldigi that is reached over XML-RPC and shared
 * through the "fldigi" collection fixture. Most tests write a Config.ini through Form_Host.Run,
 * click buttons, and then read the form's labels and the datagrams arriving on loopback
 * UdpClients. Two tests start their own fldigi: one that refuses a method, and one that the
 * launched program is expected to terminate. The last test starts the built executable under mono
 * and drives its window with wmctrl.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

using FLDIGI_UDP;

namespace FLDIGI_UDP.Tests
{
    /// <summary>
    /// What the program does, through its own form as Program opens it, against a real fldigi.
    /// </summary>
    [Collection("fldigi")]
    public class Program_Tests
    {
        private readonly Fldigi_Server m_Fldigi;

        /// <summary>
        /// xUnit builds a new instance for every test, so these calls put the shared fldigi back to
        /// the same frequency and modem before each one.
        /// </summary>
        public Program_Tests(Shared_Fldigi theFldigi)
        {
            m_Fldigi = theFldigi;
            m_Fldigi.Call("rig.set_frequency", "<double>7074000</double>");
            m_Fldigi.Call("modem.set_by_name", "RTTY");
        }

        /// <summary>
        /// The datagram expected from the state the constructor sets.
        /// </summary>
        private const string c_Packet = "<FLDIGI><FREQ>7074000</FREQ><MODE>USB</MODE><MODEM>RTTY</MODEM></FLDIGI>";

        [Fact]
        public void Start_Opens_The_Window_And_Creates_Config_Ini()
        {
            // Config.ini is deleted so that the form has to create it. The check after Close shows
            // it has been written by then.
            File.Delete(Form_Host.Config_Path);
            FLDIGI_UDP_Form TheForm = new FLDIGI_UDP_Form();
            TheForm.Show();
            Form_Host.Pump(200);

            Assert.Equal("FLDIGI UDP", TheForm.Text);
            Assert.Equal("FLDIGI_UDP Start", Form_Host.Find<Label>(TheForm, "L_Function").Text);
            Assert.Equal("GET CAT", Form_Host.Find<Button>(TheForm, "B_Get_CAT_Info").Text);
            Assert.Equal("POLL = OFF", Form_Host.Find<Button>(TheForm, "B_Toggle_Polling").Text);
            TheForm.Close();
            Assert.Contains("[ConfigControl]", File.ReadAllText(Form_Host.Config_Path));
        }

        [Fact]
        public void Get_CAT_Sends_One_Datagram_To_Each_Address_And_Shows_Status_None()
        {
            using (UdpClient A = Form_Host.Udp_Listener(), B = Form_Host.Udp_Listener())
            {
                // Two space-separated addresses in one UDP_Broadcast entry. Run appends a [Timing]
                // section setting Polling.Display=100 and then shows the form.
                Form_Host.Run(String.Format("[Network]\r\nUDP_Broadcast=127.0.0.1:{0} 127.0.0.1:{1}\r\nXMLRPC={2}\r\n", Form_Host.Port(A), Form_Host.Port(B), m_Fldigi.Port), TheForm =>
                {
                    Form_Host.Find<Button>(TheForm, "B_Get_CAT_Info").PerformClick();

                    // Receive blocks for up to the listener's 10 s timeout.
                    Assert.Equal(c_Packet, Form_Host.Receive(A));
                    Assert.Equal(c_Packet, Form_Host.Receive(B));
                    Form_Host.Pump(200);
                    // After a further 200 ms nothing else has arrived, so one click sends exactly
                    // one datagram to each address.
                    Assert.Equal(0, Form_Host.Drain(A));
                    Assert.Equal("Status: None", Form_Host.Find<Label>(TheForm, "L_Status").Text);
                });
            }
        }

        [Fact]
        public void Poll_Sends_And_Shows_At_Every_Tick_Until_Pressed_Again()
        {
            using (UdpClient A = Form_Host.Udp_Listener())
            {
                Form_Host.Run(String.Format("[Network]\r\nUDP_Broadcast=127.0.0.1:{0}\r\nXMLRPC={1}\r\n", Form_Host.Port(A), m_Fldigi.Port), TheForm =>
                {
                    Button ThePollButton = Form_Host.Find<Button>(TheForm, "B_Toggle_Polling");

                    ThePollButton.PerformClick();
                    // With the 100 ms polling interval set by Run, 1500 ms should give several
                    // ticks. The test requires at least three datagrams: one read here and two or
                    // more drained.
                    Form_Host.Pump(1500);

                    Assert.Equal("POLL = ON", ThePollButton.Text);
                    Assert.Equal(Color.Red, ThePollButton.BackColor);
                    Assert.Equal(c_Packet, Form_Host.Receive(A));
                    Assert.True(Form_Host.Drain(A) >= 2);
                    Assert.Equal("Freq=7074000", Form_Host.Find<Label>(TheForm, "L_Rig_Frequency").Text);
                    Assert.Equal("Mode=USB", Form_Host.Find<Label>(TheForm, "L_Rig_Mode").Text);
                    Assert.Equal("Modem=RTTY", Form_Host.Find<Label>(TheForm, "L_Modem_Name").Text);

                    ThePollButton.PerformClick();
                    // The first drain discards datagrams already sent before polling stopped. The
                    // 500 ms that follow must then bring none.
                    Form_Host.Pump(300);
                    Form_Host.Drain(A);
                    Form_Host.Pump(500);
                    Assert.Equal(0, Form_Host.Drain(A));
                    Assert.Equal("POLL = OFF", ThePollButton.Text);
                });
            }
        }

        [Fact]
        public void Receive_Ports_Are_Bound_Until_Close_And_Close_Leaves_Fldigi_Running()
        {
            // The second receive port is simply the next number after the first.
            int ThePort1 = Form_Host.Free_Tcp_Port(), ThePort2 = ThePort1 + 1;

            Form_Host.Run(String.Format("[Network]\r\nUDP_Receive={0} {1}\r\nXMLRPC={2}\r\n", ThePort1, ThePort2, m_Fldigi.Port), TheForm =>
            {
                // Udp_Port_Bound reads /proc/net/udp for the port bound on all addresses, in
                // hexadecimal. For example, port 5000 is looked for as 00000000:1388.
                Assert.True(Form_Host.Udp_Port_Bound(ThePort1));
                Assert.True(Form_Host.Udp_Port_Bound(ThePort2));
            });

            // Run has already closed the form and pumped for 200 ms, so both ports must be
            // released by then.
            Assert.False(Form_Host.Udp_Port_Bound(ThePort1));
            Assert.False(Form_Host.Udp_Port_Bound(ThePort2));
            // The shared fldigi still answers, so closing the form did not make it exit.
            Assert.Contains("fldigi", m_Fldigi.Call("fldigi.name"));
        }

        [Fact]
        public void Get_CAT_Without_Server_Shows_The_Error_In_Red_And_Goes_On()
        {
            using (UdpClient A = Form_Host.Udp_Listener())
            {
                // The XML-RPC port has no server listening on it.
                Form_Host.Run(String.Format("[Network]\r\nUDP_Broadcast=127.0.0.1:{0}\r\nXMLRPC={1}\r\n", Form_Host.Port(A), Form_Host.Free_Tcp_Port()), TheForm =>
                {
                    Form_Host.Find<Button>(TheForm, "B_Get_CAT_Info").PerformClick();

                    Label TheStatus = Form_Host.Find<Label>(TheForm, "L_Status");
                    Assert.StartsWith("Status: Err(", TheStatus.Text);
                    Assert.Contains("No_Response", TheStatus.Text);
                    Assert.Equal(Color.Red, TheStatus.ForeColor);
                    // A datagram is still sent, with frequency 0 and empty mode and modem.
                    Assert.Equal("<FLDIGI><FREQ>0</FREQ><MODE></MODE><MODEM></MODEM></FLDIGI>", Form_Host.Receive(A));
                });
            }
        }

        [Fact]
        public void Get_CAT_Reports_An_XmlRpc_Fault()
        {
            // The constructor passes --xmlrpc-deny, so this fldigi answers modem.get_name with an
            // XML-RPC fault.
            using (Fldigi_Server TheDenyingFldigi = new Fldigi_Server("modem.get_name"))
            {
                Form_Host.Run(String.Format("[Network]\r\nXMLRPC={0}\r\n", TheDenyingFldigi.Port), TheForm =>
                {
                    Form_Host.Find<Button>(TheForm, "B_Get_CAT_Info").PerformClick();

                    Label TheStatus = Form_Host.Find<Label>(TheForm, "L_Status");
                    // Matched exactly, including the two spaces after the colon.
                    Assert.Equal("Status: Err(-1), XmlRpc_Fault:  modem.get_name  -  modem.get_name: unknown method name", TheStatus.Text);
                    Assert.Equal(Color.Red, TheStatus.ForeColor);
                });
            }
        }

        /// <summary>
        /// The built program with AUTO and settings on its command line, which win over
        /// Config.ini: it polls from launch; minimized and closed, it has fldigi terminate.
        /// </summary>
        [Fact]
        public void Auto_Polls_From_Launch_And_Closing_Minimized_Terminates_Fldigi()
        {
            // A separate fldigi is used because this test expects it to exit.
            using (Fldigi_Server TheFldigi = new Fldigi_Server(""))
            using (UdpClient FromConfig = Form_Host.Udp_Listener(), FromCommandLine = Form_Host.Udp_Listener())
            {
                TheFldigi.Call("rig.set_frequency", "<double>3580000</double>");
                TheFldigi.Call("modem.set_by_name", "MFSK16");
                // Config.ini names a different listener and a dead XML-RPC port. If the command
                // line did not take precedence, FromConfig would get the datagram and the values
                // would be empty.
                File.WriteAllText(Form_Host.Config_Path, String.Format("[Network]\r\nUDP_Broadcast=127.0.0.1:{0}\r\nXMLRPC={1}\r\n", Form_Host.Port(FromConfig), Form_Host.Free_Tcp_Port()));

                ProcessStartInfo TheStart = new ProcessStartInfo("mono", String.Format("FLDIGI_UDP.exe AUTO UDP_Broadcast=127.0.0.1:{0} XMLRPC={1}", Form_Host.Port(FromCommandLine), TheFldigi.Port));
                TheStart.UseShellExecute = false;
                TheStart.WorkingDirectory = Form_Host.Directory;
                // MONO_IOMAP=all asks Mono to map Windows-style file paths and letter case.
                TheStart.EnvironmentVariables["MONO_IOMAP"] = "all";
                Process TheProgram = Process.Start(TheStart);
                try
                {
                    Assert.Equal("<FLDIGI><FREQ>3580000</FREQ><MODE>USB</MODE><MODEM>MFSK16</MODEM></FLDIGI>", Form_Host.Receive(FromCommandLine));
                    // Read only after the first datagram has arrived, so any datagram sent from
                    // the Config.ini settings would be waiting by now.
                    Assert.Equal(0, Form_Host.Drain(FromConfig));

                    // wmctrl picks the window by its exact title (-F, -r) and adds the hidden
                    // state, which minimizes it. The second call then closes it gracefully (-c).
                    Window_Manager("-F -r \"FLDIGI UDP\" -b add,hidden");
                    Form_Host.Pump(500);
                    Window_Manager("-F -c \"FLDIGI UDP\"");

                    Assert.True(TheProgram.WaitForExit(20000), "the program did not close");
                    // fldigi exiting shows that the closing program asked it to terminate.
                    Assert.True(TheFldigi.Exits_Within(20000), "fldigi was not asked to terminate");
                }
                finally
                {
                    // Kills the program if it is still running, so a failed assertion does not
                    // leave it behind.
                    if (!TheProgram.HasExited) TheProgram.Kill();
                }
            }
        }

        /// <summary>
        /// Runs wmctrl until it exits with 0, pumping 200 ms between tries. After 51 attempts it
        /// fails with the arguments as the message.
        /// </summary>
        private static void Window_Manager(string theArguments)
        {
            // Retried until the window manager has the window.
            for (int i = 0; ; i++)
            {
                Process TheCommand = Process.Start(new ProcessStartInfo("wmctrl", theArguments) { UseShellExecute = false });
                TheCommand.WaitForExit();
                if (TheCommand.ExitCode == 0) return;
                Assert.True(i < 50, "wmctrl " + theArguments);
                Form_Host.Pump(200);
            }
        }
    }
}
