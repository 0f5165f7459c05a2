/*
 * Typed transition into ConnectedState; ConnectingState returns it with empty args once
 * ConnectAsync completes without throwing.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class ConnectedStateTransition : StateMachineStateTransition<ConnectedState, ConnectedStateArgs>
    {
        public ConnectedStateTransition(ConnectedStateArgs args)
            : base(args)
        { }
    }
}
