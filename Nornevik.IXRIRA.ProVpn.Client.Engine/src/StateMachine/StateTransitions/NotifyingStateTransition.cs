/*
 * Typed transition into NotifyingState; its args hold a message id and the transition to take
 * after the notice.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class NotifyingStateTransition : StateMachineStateTransition<NotifyingState, NotifyingStateArgs>
    {
        public NotifyingStateTransition(NotifyingStateArgs args)
            : base(args)
        { }
    }
}
