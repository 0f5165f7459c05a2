/*
 * Typed transition into DisconnectingState, whose args carry the DisconnectReason that
 * ConnectingState picks from the kind of connect failure.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class DisconnectingStateTransition : StateMachineStateTransition<DisconnectingState, DisconnectingStateArgs>
    {
        public DisconnectingStateTransition(DisconnectingStateArgs args)
            : base(args)
        { }
    }
}
