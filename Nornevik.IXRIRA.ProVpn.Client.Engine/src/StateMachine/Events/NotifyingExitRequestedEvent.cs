/*
 * Event carrying one flag, CouldDisplayBanner, fixed at construction; Handle passes the event to
 * the current state's EventHandle overload for this type and returns its transition.
 */
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    internal class NotifyingExitRequestedEvent : StateMachineEvent
    {
        public readonly bool CouldDisplayBanner;

        public NotifyingExitRequestedEvent(bool couldDisplayBanner)
        {
            CouldDisplayBanner = couldDisplayBanner;
        }

        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }
}
