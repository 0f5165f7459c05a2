/*
 * Argument type for the connected state; it carries no data.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class ConnectedStateArgs : StateMachineStateArgs { }
}
