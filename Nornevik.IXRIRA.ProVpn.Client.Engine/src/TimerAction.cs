/*
 * Timer command: do nothing, start, or stop; NoAction is the default value.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    internal enum TimerAction
    {
        NoAction,
        Start,
        Stop
    }
}
