using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

using FLDIGI_UDP;

// The form tests share Config.ini beside the program, and WinForms runs on the test's thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FLDIGI_UDP.Tests
{
    /// <summary>
    /// Opens the program's form as Program does, with a Config.ini written beside the program.
    /// </summary>
    internal static class Form_Host
    {
        public static string Directory
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'); }
        }

        public static string Config_Path
        {
            get { return Path.Combine(Directory, "Config.ini"); }
        }

        /// <summary>
        /// Runs theJob on the form shown, then closes it as the user would.
        /// </summary>
        public static void Run(string theIniText, Action<FLDIGI_UDP_Form> theJob)
        {
            File.WriteAllText(Config_Path, theIniText + "[Timing]\r\nPolling.Display=100\r\n");
            FLDIGI_UDP_Form TheForm = new FLDIGI_UDP_Form();
            try
            {
                TheForm.Show();
                Pump(300);
                theJob(TheForm);
            }
            finally
            {
                TheForm.Close();
                Pump(200);
            }
        }

        /// <summary>
        /// Runs the message loop (timer ticks, clicks) for the given time.
        /// </summary>
        public static void Pump(int theMilliseconds)
        {
            DateTime TheEnd = DateTime.Now.AddMilliseconds(theMilliseconds);
            while (DateTime.Now < TheEnd)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static T Find<T>(Control theParent, string theName) where T : Control
        {
            return (T)theParent.Controls.Find(theName, true)[0];
        }

        public static int Free_Tcp_Port()
        {
            TcpListener TheListener = new TcpListener(IPAddress.Loopback, 0);
            TheListener.Start();
            int ThePort = ((IPEndPoint)TheListener.LocalEndpoint).Port;
            TheListener.Stop();
            return ThePort;
        }

        public static UdpClient Udp_Listener()
        {
            UdpClient TheClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            TheClient.Client.ReceiveTimeout = 10000;
            return TheClient;
        }

        public static int Port(UdpClient theClient)
        {
            return ((IPEndPoint)theClient.Client.LocalEndPoint).Port;
        }

        public static string Receive(UdpClient theClient)
        {
            IPEndPoint TheSender = null;
            return Encoding.UTF8.GetString(theClient.Receive(ref TheSender));
        }

        /// <summary>
        /// Counts and discards the datagrams waiting.
        /// </summary>
        public static int Drain(UdpClient theClient)
        {
            int TheCount = 0;
            for (; theClient.Available > 0; TheCount++) Receive(theClient);
            return TheCount;
        }

        /// <summary>
        /// Whether a socket of this machine is bound to the port on all its addresses (read from
        /// the kernel's table, as sharing sockets would let a test's own bind through).
        /// </summary>
        public static bool Udp_Port_Bound(int thePort)
        {
            return File.ReadAllText("/proc/net/udp").Contains(" 00000000:" + thePort.ToString("X4") + " ");
        }

        /// <summary>
        /// A program named theName.exe that writes its arguments to theName.exe.log, for the
        /// settings that name a browser or an editor.
        /// </summary>
        public static string Recorder(string theName)
        {
            string TheDirectory = Path.Combine(Path.GetTempPath(), "FLDIGI_UDP_Tests");
            System.IO.Directory.CreateDirectory(TheDirectory);
            string TheScript = Path.Combine(TheDirectory, theName + ".exe");
            File.Delete(TheScript + ".log");
            File.WriteAllText(TheScript, "#!/bin/sh\necho \"$@\" > \"$0.log\"\n");
            Process.Start("chmod", "+x " + TheScript).WaitForExit();
            return TheScript;
        }

        public static string Recorded(string theScript)
        {
            string TheLog = theScript + ".log";
            for (int i = 0; i < 100 && !File.Exists(TheLog); i++) Pump(100);
            Pump(100);
            return File.ReadAllText(TheLog).Trim();
        }
    }

    /// <summary>
    /// A real fldigi, started on a free loopback XML-RPC port with the minimal config dir under
    /// tests/fldigi, and killed at the end.
    /// </summary>
    public class Fldigi_Server : IDisposable
    {
        private Process m_Process;
        private string m_Directory;

        public int Port { get; private set; }

        public Fldigi_Server(string theDeniedMethods)
        {
            Port = Form_Host.Free_Tcp_Port();
            m_Directory = Path.Combine(Path.GetTempPath(), "fldigi_" + Port);
            Directory.CreateDirectory(m_Directory);
            File.Copy(Path.Combine(Form_Host.Directory, "fldigi", "fldigi_def.xml"), Path.Combine(m_Directory, "fldigi_def.xml"), true);

            string TheArguments = String.Format("--config-dir {0}/ --home-dir {0}/ --xmlrpc-server-port {1}", m_Directory, Port);
            if (theDeniedMethods.Length > 0) TheArguments += " --xmlrpc-deny " + theDeniedMethods;
            m_Process = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exec fldigi " + TheArguments + " >/dev/null 2>&1\"") { UseShellExecute = false });

            for (int i = 0; i < 120; i++)
            {
                try { if (Call("fldigi.name").Contains("fldigi")) return; }
                catch (WebException) { }
                Assert.False(m_Process.HasExited, "fldigi exited at start");
                Thread.Sleep(500);
            }
            throw new TimeoutException("fldigi did not answer on port " + Port);
        }

        /// <summary>
        /// A plain XML-RPC call; theValue is the inside of the parameter's value, if any.
        /// </summary>
        public string Call(string theMethod, string theValue = null)
        {
            string TheParameters = (theValue == null) ? "" : "<param><value>" + theValue + "</value></param>";
            using (WebClient TheClient = new WebClient())
            {
                return TheClient.UploadString(String.Format("http://127.0.0.1:{0}/RPC2", Port), "<?xml version=\"1.0\"?><methodCall><methodName>" + theMethod + "</methodName><params>" + TheParameters + "</params></methodCall>");
            }
        }

        public bool Exits_Within(int theMilliseconds)
        {
            return m_Process.WaitForExit(theMilliseconds);
        }

        public void Dispose()
        {
            if (!m_Process.HasExited) m_Process.Kill();
            m_Process.WaitForExit();
            try { Directory.Delete(m_Directory, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The fldigi that the form tests share.
    /// </summary>
    public class Shared_Fldigi : Fldigi_Server
    {
        public Shared_Fldigi() : base("")
        {
        }
    }

    [CollectionDefinition("fldigi")]
    public class Fldigi_Collection : ICollectionFixture<Shared_Fldigi>
    {
    }
}
