/*
 * A data-less event; Handle passes it to the state's matching EventHandle overload and returns
 * that transition.
 */
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    internal class RetryRequestedEvent : StateMachineEvent
    {
        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }
}
