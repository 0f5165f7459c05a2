/*
 * Base for events posted to the state machine; each subclass's Handle picks the state's matching
 * EventHandle overload.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    abstract class StateMachineEvent
    {
        public abstract Task<StateMachineStateTransition> Handle(StateMachineState state);
    }
}
