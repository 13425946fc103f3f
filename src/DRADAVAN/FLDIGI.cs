using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;

namespace DRADAVAN.FLDIGI
{
    /// <summary>
    /// Client of the fldigi XML-RPC server on this machine: each call is one HTTP POST of a
    /// methodCall, and its outcome is left in ErrorCode, ErrorNumber, ErrorName and ErrorMessage.
    /// </summary>
    public class FLDIGI
    {
        #region DEFINES

        private const string c_Default_XmlRpcServerName = "7362";     //  fldigi's own port
        private const string c_XmlRpcUrlFormat = "http://127.0.0.1:{0}/RPC2";

        //  fldigi.terminate takes a bitmask of what to save: options, log, macros.
        private const int c_Terminate_Save_Options = 1;
        private const int c_Terminate_Save_Log = 2;
        private const int c_Terminate_Save_Macros = 4;

        #endregion DEFINES

        #region VARIABLES

        private string m_XmlRpcServerName = c_Default_XmlRpcServerName;

        private FLDIGI_ErrorCategory m_ErrorCode = FLDIGI_ErrorCategory.None;
        private int m_ErrorNumber = 0;
        private string m_ErrorName = "";
        private string m_ErrorMessage = "";

        #endregion VARIABLES

        #region PROPERTIES

        /// <summary>
        /// The port of the XML-RPC server on this machine.
        /// </summary>
        public string XmlRpcServerName
        {
            get { return m_XmlRpcServerName; }
            set { m_XmlRpcServerName = value; }
        }

        public FLDIGI_ErrorCategory ErrorCode { get { return m_ErrorCode; } }
        public int ErrorNumber { get { return m_ErrorNumber; } }
        public string ErrorName { get { return m_ErrorName; } }
        public string ErrorMessage { get { return m_ErrorMessage; } }

        #endregion PROPERTIES

        #region PUBLIC_METHODS

        public string Rig_Get_Mode()
        {
            return Execute("rig.get_mode", "");
        }

        /// <summary>
        /// The rig's frequency in hertz; 0 when the call fails.
        /// </summary>
        public double Rig_Get_Frequency()
        {
            double TheFrequency = 0;
            string TheValue = Execute("rig.get_frequency", "");

            if (m_ErrorCode == FLDIGI_ErrorCategory.None && !Double.TryParse(TheValue, NumberStyles.Float, CultureInfo.InvariantCulture, out TheFrequency))
            {
                SetError(FLDIGI_ErrorCategory.Bad_Reply, -1, "rig.get_frequency", String.Format("Not a number: {0}", TheValue));
            }

            return TheFrequency;
        }

        public string Modem_Get_Name()
        {
            return Execute("modem.get_name", "");
        }

        /// <summary>
        /// Asks fldigi to save its options, log and macros, and to exit.
        /// </summary>
        public void Fldigi_Terminate()
        {
            int TheSaveMask = c_Terminate_Save_Options | c_Terminate_Save_Log | c_Terminate_Save_Macros;

            Execute("fldigi.terminate", String.Format("<param><value><int>{0}</int></value></param>", TheSaveMask));
        }

        #endregion PUBLIC_METHODS

        #region PRIVATE_METHODS

        private void SetError(FLDIGI_ErrorCategory theErrorCode, int theErrorNumber, string theErrorName, string theErrorMessage)
        {
            m_ErrorCode = theErrorCode;
            m_ErrorNumber = theErrorNumber;
            m_ErrorName = theErrorName;
            m_ErrorMessage = theErrorMessage;
        }

        /// <summary>
        /// Posts the call and returns the text of the reply's value; "" when the call fails.
        /// </summary>
        private string Execute(string theMethodName, string theParameters)
        {
            string TheRequest;
            string TheReply;
            string TheUrl = String.Format(c_XmlRpcUrlFormat, m_XmlRpcServerName.Trim());

            SetError(FLDIGI_ErrorCategory.None, 0, "", "");

            TheRequest = "<?xml version=\"1.0\"?>\r\n<methodCall><methodName>" + theMethodName + "</methodName><params>" + theParameters + "</params></methodCall>\r\n";

            try
            {
                using (WebClient TheWebClient = new WebClient())
                {
                    TheWebClient.Headers[HttpRequestHeader.ContentType] = "text/xml";
                    TheWebClient.Encoding = Encoding.UTF8;
                    TheReply = TheWebClient.UploadString(TheUrl, "POST", TheRequest);
                }
            }
            catch (WebException e)
            {
                // An HTTP error is an answer, though not an XML-RPC one.
                HttpWebResponse TheResponse = e.Response as HttpWebResponse;
                if (TheResponse != null) SetError(FLDIGI_ErrorCategory.Bad_Reply, (int)TheResponse.StatusCode, theMethodName, e.Message);
                else SetError(FLDIGI_ErrorCategory.No_Response, (int)e.Status, theMethodName, e.Message);
                return "";
            }

            try
            {
                XmlDocument TheXmlDocument = new XmlDocument();
                TheXmlDocument.LoadXml(TheReply);

                XmlNode TheFault = TheXmlDocument.SelectSingleNode("/methodResponse/fault/value/struct");
                if (TheFault != null)
                {
                    XmlNode TheFaultCode = TheFault.SelectSingleNode("member[name='faultCode']/value");
                    XmlNode TheFaultString = TheFault.SelectSingleNode("member[name='faultString']/value");
                    int TheFaultNumber = Conv.StringToInt32(TheFaultCode == null ? "" : TheFaultCode.InnerText.Trim(), -1);

                    SetError(FLDIGI_ErrorCategory.XmlRpc_Fault, TheFaultNumber, theMethodName, TheFaultString == null ? "" : TheFaultString.InnerText);
                    return "";
                }

                // A typed value (<double>, <string>, ...) and a bare one both give their text.
                XmlNode TheValue = TheXmlDocument.SelectSingleNode("/methodResponse/params/param/value");
                if (TheValue == null)
                {
                    SetError(FLDIGI_ErrorCategory.Bad_Reply, -1, theMethodName, "No value in the reply");
                    return "";
                }

                return TheValue.InnerText;
            }
            catch (XmlException e)
            {
                SetError(FLDIGI_ErrorCategory.Bad_Reply, -1, theMethodName, e.Message);
                return "";
            }
        }

        #endregion PRIVATE_METHODS
    }
}
