namespace DRADAVAN.FLDIGI
{
    /// <summary>
    /// The kind of failure met by the last call to the fldigi XML-RPC server.
    /// </summary>
    public enum FLDIGI_ErrorCategory
    {
        None = 0,
        No_Response,
        XmlRpc_Fault,
        Bad_Reply
    }
}
