/*
 * Reads the rig mode, frequency and modem name through an FLDIGI object and sends them as a small
 * XML packet through a UDP transceiver group. Startup runs in a fixed order: command-line
 * arguments first, then config-file values for any setting still empty, then built-in defaults,
 * then regex validation. The FLDIGI object and UDP group are created and started only if
 * validation passes. A Windows Forms timer reads, broadcasts and redraws on each tick while
 * polling is on, and the GET CAT button does a single read and broadcast. Closing the form stops
 * the UDP group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.Text.RegularExpressions;

using System.Threading;

#region USER_NAMESPACES

using DRADAVAN;
using DRADAVAN.FLDIGI;

#endregion USER_NAMESPACES

namespace FLDIGI_UDP
{
    public partial class FLDIGI_UDP_Form : BasicApp
    {
        #region DEFINES

        private const int C_DirectoryLevel = 0;

        /// <summary>
        /// Passed as the fourth and fifth arguments to the UDP_XCVR_GROUP constructor.
        /// </summary>
        private const Boolean C_PortSharing = true;
        private const Boolean C_Broadcast = true;
        private const Boolean C_CheckForIllegalCrossThreadCalls = true;

        private const string C_StartupSection = "Startup";

        private const String C_NetworkSection = "Network";

        private const String C_TimingSection = "Timing";

        private const String C_SerialPortName = "SerialPort.Name";

        /// <summary>
        /// Fallback display timer interval, used when the config file gives no value that
        /// Conv.StringToInt32 can use.
        /// </summary>
        private const int C_Default_DisplayPollingInterval = 50;   //  In Milliseconds
        private const int C_Default_StatusPollingInterval = 50;   //  In Milliseconds

        private const String C_DisplayPollingInterval = "Polling.Display";   //  In Milliseconds

        private const String C_UDP_Receive = "UDP_Receive";
        /// <summary>
        /// Empty receive list by default; the receive-port regex accepts an empty string.
        /// </summary>
        private const String C_UDP_ReceiveDefaults = "";

        private const String C_UDP_Broadcast = "UDP_Broadcast";
        /// <summary>
        /// Used when neither the command line nor the config file supplies a destination list.
        /// </summary>
        private const String C_UDP_BroadcastDefaults = "127.0.0.1:12020";

        private const String C_XMLRPC = "XMLRPC";
        private const String C_XMLRPC_Default = "";

        #endregion

        #region ENUMS

        #endregion

        #region VARIABLES

        /// <summary>
        /// Stays null when validation fails; the tick handler, the GET CAT button and shutdown each
        /// test for null before using it.
        /// </summary>
        private FLDIGI m_FLDIGI;

        /// <summary>
        /// Created in the same branch as m_FLDIGI, so it exists whenever m_FLDIGI does.
        /// </summary>
        private UDP_XCVR_GROUP m_XCVR;


        private System.Windows.Forms.Timer m_DisplayTimer;
        private int m_DisplayPollingInterval;
        /// <summary>
        /// Set by the AUTO argument, flipped by the toggle button, and read on every timer tick.
        /// </summary>
        private bool m_Polling_Active;

        private Color m_Default_Background_Color;

        /// <summary>
        /// Raw value from Rig_Get_Frequency; it is rounded to a whole number only when packed into
        /// the packet.
        /// </summary>
        private double m_Frequency;

        private String m_RCVR_Port_List = "";
        private String m_XMTR_Address_List = "";
        private String m_XMLRPC_Port = "";

        private String m_EmissionMode = "";

        private String m_Waveform = "";

        #endregion VARIABLES

        #region FORM_FLDIGI_UDP

        public FLDIGI_UDP_Form()
        {
            InitializeComponent();

            Initialize_Form_FLDIGI_UDP();
        }

        /// <summary>
        /// m_Globals is created only if it is still null, and before InitializeData, because the
        /// config loaders read Globals.ConfigFile.
        /// </summary>
        public void Initialize_Form_FLDIGI_UDP()
        {
            // Makes Windows Forms report access to a control from a thread other than the one that
            // created it.
            Control.CheckForIllegalCrossThreadCalls = C_CheckForIllegalCrossThreadCalls;

            if (m_Globals == null) m_Globals = new Globals(C_DirectoryLevel);

            Initialize();

            ActivateContextHelp();

            InitializeData();

        }

        private void ActivateContextHelp()
        {


            // Only these three labels get form-specific context help, alongside the common control
            // types.
            string[] C_Local_ControlNames ={
                                               "L_Rig_Frequency"
                                               , "L_Rig_Mode"
                                               , "L_Modem_Name"

                                              };
            HTML_HelpFile.SetupContextHelp(this, ControlHelpRequested, ControlHelpNotRequested, HTML_HelpFile.c_CommonControlTypeNamesForContextHelp, C_Local_ControlNames, null, "", "");

        }
        private void InitializeData()
        {
            Boolean Result;

            string FunctionName = "FLDIGI_UDP Start";

            string TheErrorCode = "";
            string TheErrorMessage = "";

            DisplayFunction(FunctionName);


            //  Default Settings

            m_Polling_Active = false;

            m_Default_Background_Color = SystemColors.Control;



            //  Load data from the configuration file.




            ProcessCommandLine();

            // Must run after ProcessCommandLine, because each loader fills a field only if the
            // command line left it empty.
            LoadConfig_NetworkParameters();
            LoadConfig_TimingParameters();

            Result = ValidateParameters();

            if (Result == true)
            {
                m_FLDIGI = new FLDIGI();

                // An empty port keeps whatever server setting the FLDIGI object already has.
                if(m_XMLRPC_Port.Length > 0) m_FLDIGI.XmlRpcServerName = m_XMLRPC_Port;

                Create_UDP_XCVR_GROUP();

                m_XCVR.Start();
            }

            // The timer is set up even when validation fails, so the toggle button keeps
            // repainting; the tick handler then skips the FLDIGI calls.
            SetupDisplayTimer();

            // Both strings are still empty at this point.
            DisplayStatusError(TheErrorCode, TheErrorMessage);
        }

        /// <summary>
        /// Runs all three checks instead of stopping at the first failure, so several message boxes
        /// can appear before it returns false.
        /// </summary>
        private Boolean ValidateParameters()
        {
            Boolean Result = true;
            String LocalStringToTest = "";

            // Test RCVR Port List

            LocalStringToTest = @"^(((\d+\s+))*\d+\s*)?$";

            // Accepts an empty string or whitespace-separated decimal ports, e.g. "12060 12061";
            // "12060,12061" fails.
            if (Regex.IsMatch(m_RCVR_Port_List, LocalStringToTest) == false)
            {
                MessageBox.Show(String.Format("RCVR Port List is Invalid:{0}", m_RCVR_Port_List));
                Result = false;
            }

            // Test XMTR Address List

            LocalStringToTest = @"^(\d+.\d+.\d+.\d+:\d+\s+)*(\d+.\d+.\d+.\d+:\d+\s*)$";

            if (Regex.IsMatch(m_XMTR_Address_List, LocalStringToTest) == false)
            {
                MessageBox.Show(String.Format("XMTR Address List is Invalid:{0}", m_XMTR_Address_List));
                Result = false;
            }

            //  Test XMLRPC Port

            LocalStringToTest = @"^(\d+\s*)?$";

            // Accepts an empty string or a single number, optionally followed by whitespace.
            if (Regex.IsMatch(m_XMLRPC_Port, LocalStringToTest) == false)
            {
                MessageBox.Show(String.Format("m_XMLRPC_Port is Invalid:{0}", m_XMLRPC_Port));
                Result = false;
            }




            return Result;
        }

        private void ProcessCommandLine()
        {
            // Element 0 is the program path; the loop starts at 0 and tests it against the tokens
            // as well.
            string[] args = System.Environment.GetCommandLineArgs();
            int UpperBound = args.GetUpperBound(0);

            string TheCommand;
            String TheToken;

            for (int x = 0; x <= UpperBound; x++)
            {
                TheCommand = args[x];

                // AUTO turns polling on and starts minimized, and a minimized window makes
                // SystemShutdown terminate FLDIGI on close.
                if (TheCommand == "AUTO")
                {
                    this.m_Polling_Active = true;

                    this.WindowState = FormWindowState.Minimized;
                }

                //  Find out if the user requested specific options

                TheToken = "UDP_Broadcast=";
                // Prefix matches are case-sensitive, and a later argument with the same prefix
                // overwrites an earlier one.
                if (TheCommand.StartsWith(TheToken)) m_XMTR_Address_List = TheCommand.Substring(TheToken.Length);

                TheToken = "UDP_Receive=";
                if (TheCommand.StartsWith(TheToken)) m_RCVR_Port_List = TheCommand.Substring(TheToken.Length);

                TheToken = "XMLRPC=";
                if (TheCommand.StartsWith(TheToken)) m_XMLRPC_Port = TheCommand.Substring(TheToken.Length);
            }

        }

        private void LoadConfig_NetworkParameters()
        {
            // The config file is read only for values the command line left empty.
            if (m_XMTR_Address_List.Length <= 0) m_XMTR_Address_List = Globals.ConfigFile.GetParameter(C_NetworkSection, C_UDP_Broadcast, true);
            if (m_RCVR_Port_List.Length <= 0) m_RCVR_Port_List = Globals.ConfigFile.GetParameter(C_NetworkSection, C_UDP_Receive, true);
            if (m_XMLRPC_Port.Length <= 0) m_XMLRPC_Port = Globals.ConfigFile.GetParameter(C_NetworkSection, C_XMLRPC, true);

            //  Note: If data not found in config file, see if continue using default data.

            if(m_XMTR_Address_List.Length <= 0) m_XMTR_Address_List = C_UDP_BroadcastDefaults;
            if(m_RCVR_Port_List.Length <= 0) m_RCVR_Port_List = C_UDP_ReceiveDefaults;

            if (m_XMLRPC_Port.Length <= 0) m_XMLRPC_Port = C_XMLRPC_Default;

        }

        private void LoadConfig_TimingParameters()
        {
            // A missing or unparsable entry falls back to C_Default_DisplayPollingInterval.
            m_DisplayPollingInterval = Conv.StringToInt32(Globals.ConfigFile.GetParameter(C_TimingSection, C_DisplayPollingInterval, true), C_Default_DisplayPollingInterval);

        }


        private void FLDIGI_UDP_Form_Load(object sender, EventArgs e)
        {

        }


        private void Create_UDP_XCVR_GROUP()
        {
            m_XCVR = new UDP_XCVR_GROUP(m_XMTR_Address_List, m_RCVR_Port_List, null, C_PortSharing, C_Broadcast);
        }


        private void SetupDisplayTimer()
        {
            m_DisplayTimer = new System.Windows.Forms.Timer();
            // The interval and Tick handler are set while the timer is disabled and it is enabled
            // only afterwards, so no tick arrives before it is fully configured.
            m_DisplayTimer.Enabled = false;
            m_DisplayTimer.Interval = m_DisplayPollingInterval;
            m_DisplayTimer.Tick += DisplayTimer_Tick;

            m_DisplayTimer.Enabled = true;
        }


        private void DisplayTimer_Tick(object theSender, EventArgs e)
        {
            ProcessDisplayTimerTick();
        }

        private void ProcessDisplayTimerTick()
        {

            // Reads, broadcasts and redraws only when polling is on and validation succeeded.
            if (m_Polling_Active && m_FLDIGI != null)
            {
                this.Get_CAT_Info();

                this.Broadcast_CAT_Info();

                DisplayForm();
            }


            // Runs on every tick, so the button reflects changes from AUTO or the toggle within
            // one interval.
            DisplayControls();


        }

        private void DisplayForm()
        {

            L_Rig_Mode.Text = String.Format("Mode={0}", m_EmissionMode);

            L_Rig_Frequency.Text = String.Format("Freq={0}", m_Frequency);

            L_Modem_Name.Text = String.Format("Modem={0}", m_Waveform);

        }

        private void DisplayControls()
        {

            if (m_Polling_Active)
            {
                B_Toggle_Polling.Text = "POLL = ON";
                B_Toggle_Polling.BackColor = Color.Red;
                B_Toggle_Polling.ForeColor = Color.White;
            }
            else
            {
                B_Toggle_Polling.Text = "POLL = OFF";
                B_Toggle_Polling.BackColor = m_Default_Background_Color;
                B_Toggle_Polling.ForeColor = Color.Black;
            }
        }


        /// <summary>
        /// Shows "Status: None" in black on success, or the FLDIGI object's error number, category,
        /// name and message in red.
        /// </summary>
        private void ReportErrorStatus()
        {

            if (m_FLDIGI.ErrorCode == FLDIGI_ErrorCategory.None)
            {
                L_Status.Text = String.Format("Status: {0}", m_FLDIGI.ErrorCode.ToString());
                L_Status.ForeColor = Color.Black;
            }
            else
            {
                L_Status.Text = String.Format("Status: Err({0}), {1}:  {2}  -  {3}", m_FLDIGI.ErrorNumber, m_FLDIGI.ErrorCode.ToString(), m_FLDIGI.ErrorName, m_FLDIGI.ErrorMessage);
                L_Status.ForeColor = Color.Red;
            }


        }


        /// <summary>
        /// Each value is overwritten by its own call; the three calls are separate, so the values
        /// can come from slightly different moments.
        /// </summary>
        private void Get_CAT_Info()
        {
            m_EmissionMode = m_FLDIGI.Rig_Get_Mode();
            m_Frequency = m_FLDIGI.Rig_Get_Frequency();
            m_Waveform = m_FLDIGI.Modem_Get_Name();
        }


        private void SystemShutdown()
        {

            // The UDP group is stopped before any FLDIGI call.
            if (m_XCVR != null) m_XCVR.Stop();

            // FLDIGI is asked to terminate only if the window is minimized at close, as after
            // starting with AUTO.
            if (this.WindowState == FormWindowState.Minimized && m_FLDIGI != null)
            {
                m_FLDIGI.Fldigi_Terminate();
            }
        }


        private void B_Get_CAT_Info_Click(object sender, EventArgs e)
        {

            L_Function.Text = "Get CAT Info";

            // m_FLDIGI is null when validation failed, so the button then only updates the
            // function label.
            if (m_FLDIGI == null) return;

            this.Get_CAT_Info();

            this.Broadcast_CAT_Info();

            ReportErrorStatus();


        }

        /// <summary>
        /// Relies on m_XCVR being non-null, which holds whenever the callers have passed their
        /// m_FLDIGI checks.
        /// </summary>
        private void Broadcast_CAT_Info()
        {
            String TXData;

            XmlDocument TheXmlDocument = Create_XCVR_UDP_Packet();

            TXData = TheXmlDocument.OuterXml;

            m_XCVR.Send(TXData);

        }

        private void AddElement(XmlDocument theXmlDocument, XmlNode theParentNode, String theChildName, String theChildText)
        {
            XmlNode LocalXmlNode = theXmlDocument.CreateElement(theChildName);

            LocalXmlNode.InnerText = theChildText;

            theParentNode.AppendChild(LocalXmlNode);

        }



        /// <summary>
        /// Builds a root FLDIGI element with FREQ, MODE and MODEM children in that order, e.g.
        /// &lt;FLDIGI&gt;&lt;FREQ&gt;14070000&lt;/FREQ&gt;&lt;MODE&gt;USB&lt;/MODE&gt;&lt;MODEM&gt;BPSK31&lt;/MODEM&gt;&lt;/FLDIGI&gt;.
        /// </summary>
        private XmlDocument Create_XCVR_UDP_Packet()
        {
            //  DTD=Document Type Definition Path
            XmlDocument TheXmlDocument = XML.XML_CreateDocument("", "");
            XmlElement TheRootElement = TheXmlDocument.CreateElement("FLDIGI");

            TheXmlDocument.AppendChild(TheRootElement);

            // Convert.ToInt64 rounds to the nearest whole number with ties to even, so 14070000.5
            // gives 14070000 and 14070001.5 gives 14070002.
            long FrequencyAsLong = Convert.ToInt64(m_Frequency);
            AddElement(TheXmlDocument, TheRootElement, "FREQ", FrequencyAsLong.ToString());

            AddElement(TheXmlDocument, TheRootElement, "MODE", m_EmissionMode);

            AddElement(TheXmlDocument, TheRootElement, "MODEM", m_Waveform);

            return TheXmlDocument;

        }


        private void FLDIGI_UDP_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            SystemShutdown();
        }

        private void B_Toggle_Polling_Click(object sender, EventArgs e)
        {

            String FunctionName = "";

            String TheErrorCode = "";
            String TheErrorMessage = "";

            // The function name is chosen from the state before the flip.
            FunctionName = m_Polling_Active ? "Disable Polling" : "Enable Polling";

            DisplayFunction(FunctionName);

            // The button colours change on the next timer tick through DisplayControls, not here.
            m_Polling_Active = !m_Polling_Active;


            DisplayStatusError(TheErrorCode, TheErrorMessage);


        }

        #endregion FORM_FLDIGI_UDP

    }
}
