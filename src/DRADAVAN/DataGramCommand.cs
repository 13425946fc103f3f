/*
 * Lists the commands a datagram can carry, numbered from zero in order from Login to None.
 */
using System.Collections.Generic;

namespace DRADAVAN
{
    public enum DataGramCommand
    {
        Login = 0,
        Logout,
        Message,
        List,
        None
    }
}
