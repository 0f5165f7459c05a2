/*
 * Carries the server SelectionMode chosen for a connect request; Handle dispatches it to the
 * state's ConnectRequestedEvent overload of EventHandle, which reads the mode through
 * SelectionMode.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using System;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events
{
    class ConnectRequestedEvent : StateMachineEvent
    {
        public SelectionMode SelectionMode
        {
            get;
        }

        public ConnectRequestedEvent(SelectionMode selectionMode)
        {
            SelectionMode = selectionMode;
        }

        public override async Task<StateMachineStateTransition> Handle(StateMachineState state)
        {
            return await state.EventHandle(this);
        }
    }
}
