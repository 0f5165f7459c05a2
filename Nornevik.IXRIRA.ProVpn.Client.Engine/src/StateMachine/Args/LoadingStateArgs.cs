/*
 * Argument type for the loading state; it carries no data.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class LoadingStateArgs : StateMachineStateArgs { }
}
