/*
 * Typed transition into AuthenticatingState; its args carry the reason, user name and password
 * that the state reads on entry.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class AuthenticatingStateTransition : StateMachineStateTransition<AuthenticatingState, AuthenticatingStateArgs>
    {
        public AuthenticatingStateTransition(AuthenticatingStateArgs args)
            : base(args)
        { }
    }
}
