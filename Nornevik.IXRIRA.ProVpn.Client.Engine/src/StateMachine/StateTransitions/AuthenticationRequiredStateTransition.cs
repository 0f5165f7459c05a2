using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    /// <summary>
    /// Typed transition into AuthenticationRequiredState; the args decide whether auto-login is
    /// suppressed there.
    /// </summary>
    internal class AuthenticationRequiredStateTransition : StateMachineStateTransition<AuthenticationRequiredState, AuthenticationRequiredStateArgs>
    {
        public AuthenticationRequiredStateTransition(AuthenticationRequiredStateArgs args)
            : base(args)
        { }
    }
}
