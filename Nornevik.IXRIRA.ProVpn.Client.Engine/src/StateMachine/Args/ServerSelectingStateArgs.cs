/*
 * Argument type for the server-selecting state; it carries no data.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class ServerSelectingStateArgs : StateMachineStateArgs { }
}
