/*
 * Carries the LogoutReason of a logout request, such as UserRequestedLogout from
 * UserProfileService.Logout, and dispatches it to the state's LogoutRequestedEvent overload of
 * EventHandle.
 */
using System;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    class LogoutRequestedEvent : StateMachineEvent
    {
        public LogoutReason LogoutReason
        {
            get;
        }

        public LogoutRequestedEvent(LogoutReason logoutReason)
        {
            LogoutReason = logoutReason;
        }

        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }

}
