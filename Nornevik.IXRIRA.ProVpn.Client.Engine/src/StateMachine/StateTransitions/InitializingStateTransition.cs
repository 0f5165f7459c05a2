/*
 * Typed transition into InitializingState; the constructor only hands the InitializingStateArgs to
 * the generic base that pairs state and args.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class InitializingStateTransition : StateMachineStateTransition<InitializingState, InitializingStateArgs>
    {
        public InitializingStateTransition(InitializingStateArgs args)
            : base(args)
        { }
    }
}
