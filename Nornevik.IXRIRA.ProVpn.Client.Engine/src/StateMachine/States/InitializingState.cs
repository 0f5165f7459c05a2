/*
 * Start-up state that does no work: entry returns a transition to authentication required at once,
 * with auto-login not suppressed, so the stored-credential login there may run immediately.
 */
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class InitializingState : StateMachineState<InitializingStateArgs>
    {
        public InitializingState(IManagerProvider managerProvider) : base(managerProvider) { }

        protected override Task<StateMachineStateTransition> OnEnter()
        {
            return Task.FromResult((StateMachineStateTransition)new AuthenticationRequiredStateTransition(new AuthenticationRequiredStateArgs(false)));
        }

        protected override void OnExit() { }
    }
}
