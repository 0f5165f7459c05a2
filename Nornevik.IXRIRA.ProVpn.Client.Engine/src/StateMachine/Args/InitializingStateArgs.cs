/*
 * Argument type for the initializing state; it carries no data.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class InitializingStateArgs : StateMachineStateArgs { }
}
