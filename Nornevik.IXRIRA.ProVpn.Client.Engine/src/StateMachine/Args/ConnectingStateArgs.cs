/*
 * Argument type for the connecting state; it carries no data.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class ConnectingStateArgs : StateMachineStateArgs { }
}
