/*
 * Typed transition into ServerSelectingState; the constructor only passes the
 * ServerSelectingStateArgs on to the generic base class.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions
{
    internal class ServerSelectingStateTransition : StateMachineStateTransition<ServerSelectingState, ServerSelectingStateArgs>
    {
        public ServerSelectingStateTransition(ServerSelectingStateArgs args)
            : base(args)
        { }
    }
}
