/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace DRADAVAN
{
    public delegate void NotifyRoutine();
}
