/*
 * Defines what every state offers the state machine: Enter and Exit for transitions, Entered and
 * Exited notifications, a StateMachineEventRequested event through which a state asks for an event
 * to be posted, and an EventHandle overload for each event type. Every overload throws
 * EventNotSupportedException by default, so a state handles only the events it overrides. Each
 * event class calls the overload for its own type, which gives double dispatch without type checks
 * in the machine.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.Ixrira.Vpn.Client.Messages;
using System;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    abstract class StateMachineState : IStateTransitionNotifier
    {
        public event EventHandler Entered;

        protected void OnEntered(EventArgs args)
        {
            Entered?.Invoke(this, args);
        }

        public event EventHandler Exited;

        protected void OnExited(EventArgs args)
        {
            Exited?.Invoke(this, args);
        }

        public event EventHandler<StateMachineEventRequestedEventArgs> StateMachineEventRequested;

        /// <summary>
        /// Public so that code holding the state can raise the request; StateMachine subscribes to
        /// it only on ConnectedState and DisconnectedState.
        /// </summary>
        public void OnStateMachineEventRequestedEvent(StateMachineEventRequestedEventArgs args)
        {
            StateMachineEventRequested?.Invoke(this, args);
        }

        /// <summary>
        /// Returns the next transition, or SameStateTransition to stay; StateMachine keeps entering
        /// states until it gets the latter.
        /// </summary>
        public abstract Task<StateMachineStateTransition> Enter(StateMachineStateArgs args);

        public abstract void Exit();

        protected IManagerProvider ManagerProvider
        {
            get;
        }

        protected StateMachineState(IManagerProvider managerProvider)
        {
            if (managerProvider == null)
            {
                throw new ArgumentNullException("managerProvider");
            }

            ManagerProvider = managerProvider;
        }

        public virtual Task<StateMachineStateTransition> EventHandle(AuthenticationRequestedEvent @event)
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        public virtual Task<StateMachineStateTransition> EventHandle(NotifyingExitRequestedEvent @event)
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        public virtual Task<StateMachineStateTransition> EventHandle(ConnectRequestedEvent @event) 
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        public virtual Task<StateMachineStateTransition> EventHandle(DisconnectRequestedEvent @event)
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        public virtual Task<StateMachineStateTransition> EventHandle(RetryRequestedEvent @event)
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        public virtual Task<StateMachineStateTransition> EventHandle(CancelRequestedEvent @event)
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        public virtual Task<StateMachineStateTransition> EventHandle(LogoutRequestedEvent @event)
        {
            throw EventNotSupportedExceptionCreate(@event);
        }

        private Exception EventNotSupportedExceptionCreate(StateMachineEvent @event)
        {
            // Builds the exception from runtime type names; for example, a LoadingState given a
            // ConnectRequestedEvent it does not override yields state name LoadingState and event
            // name ConnectRequestedEvent.
            return new EventNotSupportedException(GetType().Name, @event.GetType().Name);
        }
    }
}
