/*
 * Typed transition into LoadingState; AuthenticatingState returns it with empty args after a
 * Success login and a billing fetch attempt.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class LoadingStateTransition : StateMachineStateTransition<LoadingState, LoadingStateArgs>
    {
        public LoadingStateTransition(LoadingStateArgs args)
            : base(args)
        { }
    }
}
