/*
 * An event with no data; Handle dispatches it to the state's CancelRequestedEvent overload of
 * EventHandle.
 */
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    class CancelRequestedEvent : StateMachineEvent
    {
        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }
}
