/*
 * Typed transition into LoadingFailedState; like the other transitions it adds nothing beyond
 * passing its args to the generic base class.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class LoadingFailedStateTransition : StateMachineStateTransition<LoadingFailedState, LoadingFailedStateArgs>
    {
        public LoadingFailedStateTransition(LoadingFailedStateArgs args)
            : base(args)
        { }
    }
}
