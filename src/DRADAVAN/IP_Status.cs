/*
 * Enumerates IP connection states for UDP and TCP, with IP_Inactive as the zero default.
 */
namespace DRADAVAN
{
    public enum IP_Status
    {
        IP_Inactive = 0,
        IP_UDP_Active,
        IP_TCP_Active,
        IP_TCP_Connected,
        IP_TCP_UnableToConnect,
        IP_Error,
        IP_Unknown
    }

}
