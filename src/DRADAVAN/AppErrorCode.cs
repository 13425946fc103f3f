/*
 * Enumerates the application's result codes, with APP_OK at zero.
 */
namespace DRADAVAN
{
    public enum AppErrorCode
    {
        APP_OK = 0,
        /// <summary>
        /// Values count up from 1 in declaration order, so inserting a member renumbers every later
        /// one.
        /// </summary>
        APP_Error_NoSearchKey_QRZ,
        APP_Error_NoURL,
        APP_Error_NoFilename,
        APP_Error_NoDocument,
        APP_Error_NoUserID_QRZ,
        APP_Error_NoPassword_QRZ,
        APP_Error_NoSessionKey_QRZ,
        APP_Error_CallsignNotFound_QRZ,
        APP_Error_Exception,
        APP_Error,
        APP_Warning,
        APP_Off,
        APP_Not_Initialized
    }
}
