/*
 * Wraps an event that a state asks the machine to raise, as the connected and disconnected states
 * do from their manager callbacks; the event is stored as given, with no null check.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class StateMachineEventRequestedEventArgs : StateMachineStateArgs
    {
        private readonly StateMachineEvent _stateMachineEvent;

        public StateMachineEvent StateMachineEvent
        {
            get { return _stateMachineEvent; }
        }

        public StateMachineEventRequestedEventArgs(StateMachineEvent stateMachineEvent)
        {
            _stateMachineEvent = stateMachineEvent;
        }
    }
}
