/*
 * Typed transition into DisconnectedState; its args may carry a DisconnectReason, as after a
 * rejected VPN login, or none at all.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class DisconnectedStateTransition : StateMachineStateTransition<DisconnectedState, DisconnectedStateArgs>
    {
        public DisconnectedStateTransition(DisconnectedStateArgs args)
            : base(args)
        { }
    }
}
