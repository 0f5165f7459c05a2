/*
 * The base argument type passed to a state's Enter; it carries no data itself.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    class StateMachineStateArgs
    {
        public StateMachineStateArgs()
        {
        }
    }
}
