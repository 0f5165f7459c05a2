/*
 * Typed transition into ConnectingState; ServerSelectingState returns it only after storing the
 * preferred server that ConnectingState then connects to.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class ConnectingStateTransition : StateMachineStateTransition<ConnectingState, ConnectingStateArgs>
    {
        public ConnectingStateTransition(ConnectingStateArgs args)
            : base(args)
        { }
    }
}
