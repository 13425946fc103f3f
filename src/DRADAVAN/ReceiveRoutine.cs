/*
 * Declares a callback type that takes one message string and returns an int.
 */
using System;

namespace DRADAVAN
{
    public delegate int ReceiveRoutine(String theMessage);
}
