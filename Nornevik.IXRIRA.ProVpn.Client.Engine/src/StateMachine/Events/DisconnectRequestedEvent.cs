/*
 * Requests a disconnect with an optional reason, dispatched to the state's
 * DisconnectRequestedEvent overload of EventHandle.
 */
using System;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    class DisconnectRequestedEvent : StateMachineEvent
    {
        public readonly DisconnectReason DisconnectReason;

        /// <summary>
        /// Leaves DisconnectReason at its type's default value, which is what a plain
        /// DisconnectAsync request carries.
        /// </summary>
        public DisconnectRequestedEvent()
        {
        }

        public DisconnectRequestedEvent(DisconnectReason disconnectReason)
        {
            DisconnectReason = disconnectReason;
        }

        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }
}
