/*
 * Runs the client engine's state machine: it builds one instance of each state through the
 * factory, keeps them keyed by type, and moves between them by following transitions. StartAsync
 * enters the initializing state; after that, EventHandleAsync hands each event to the current
 * state and follows whatever transition the state returns. Entering a state may itself return
 * another transition, so TransitToState keeps exiting and entering states until a state returns
 * SameStateTransition. The Notifier properties expose each registered state as an
 * IStateTransitionNotifier.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    class StateMachine : IStateMachine, IStateTransitionNotifierProvider
    {
        private readonly IStateMachineStateFactory _stateFactory = null;
        /// <summary>
        /// Holds one state per type; transitions are resolved through this map by StateType, so a
        /// type not registered in the constructor cannot be entered.
        /// </summary>
        private readonly Dictionary<Type, StateMachineState> _states = null;

        /// <summary>
        /// Null until the first transition; only TransitToState assigns it.
        /// </summary>
        private StateMachineState _currentState = null;
        
        public IStateTransitionNotifier StateInitializingNotifier { get; }
        public IStateTransitionNotifier StateAuthenticationRequiredNotifier { get; }
        public IStateTransitionNotifier StateAuthenticatingNotifier { get; }
        public IStateTransitionNotifier StateLoadingNotifier { get; }
        public IStateTransitionNotifier StateLoadingFailedNotifier { get; }
        public IStateTransitionNotifier StateDisconnectedNotifier { get; }
        public IStateTransitionNotifier StateServerSelectingNotifier { get; }
        public IStateTransitionNotifier StateConnectingNotifier { get; }
        public IStateTransitionNotifier StateConnectedNotifier { get; }
        public IStateTransitionNotifier StateDisconnectingNotifier { get; }
        public IStateTransitionNotifier StateNotifyingNotifier { get; }

        public StateMachine(IStateMachineStateFactory stateFactory)
        {
            if (stateFactory == null)
            {
                throw new ArgumentNullException("stateFactory");
            }

            _stateFactory = stateFactory;
            _states = new Dictionary<Type, StateMachineState>();

            // Each StateAdd registers a state in the map and returns it as its notifier;
            // registering the same type twice throws from Dictionary.Add.
            StateInitializingNotifier = StateAdd<InitializingState>();
            StateAuthenticationRequiredNotifier = StateAdd<AuthenticationRequiredState>();
            StateAuthenticatingNotifier = StateAdd<AuthenticatingState>();
            StateLoadingNotifier = StateAdd<LoadingState>();
            StateLoadingFailedNotifier = StateAdd<LoadingFailedState>();
            StateDisconnectedNotifier = StateAdd<DisconnectedState>();
            StateServerSelectingNotifier = StateAdd<ServerSelectingState>();
            StateConnectingNotifier = StateAdd<ConnectingState>();
            StateConnectedNotifier = StateAdd<ConnectedState>();
            StateDisconnectingNotifier = StateAdd<DisconnectingState>();
            StateNotifyingNotifier = StateAdd<NotifyingState>();

            // Only ConnectedState and DisconnectedState have their self-raised event requests
            // routed back into EventHandleAsync; requests raised by other states reach no handler
            // in this class.
            StateGet(typeof(ConnectedState)).StateMachineEventRequested += StateMachineEventRequested;
            StateGet(typeof(DisconnectedState)).StateMachineEventRequested += StateMachineEventRequested;
        }

        public async Task StartAsync()
        {
            await TransitToState(InitialStateTransitionGet());
        }

        /// <summary>
        /// Requires a current state, so StartAsync must run first. The event calls the matching
        /// EventHandle overload of the current state, and the returned transition is then followed;
        /// being async void, this cannot be awaited by the caller.
        /// </summary>
        public async void EventHandleAsync(StateMachineEvent @event)
        {
            var transition = await @event.Handle(_currentState);

            await TransitToState(transition);
        }

        protected virtual StateMachineStateTransition InitialStateTransitionGet()
        {
            return new InitializingStateTransition(new InitializingStateArgs());
        }

        private void StateMachineEventRequested(object sender, StateMachineEventRequestedEventArgs args)
        {
            EventHandleAsync(args.StateMachineEvent);
        }

        private T StateAdd<T>() where T : StateMachineState
        {
            var state = _stateFactory.Create<T>();
            _states.Add(typeof(T), state);
            return state;
        }

        private StateMachineState StateGet(Type stateType)
        {
            StateMachineState state;
            if (_states.ContainsKey(stateType))
            {
                state = _states[stateType];
            }
            else
            {
                throw new InvalidOperationException(String.Format("{0} is not added.", stateType.Name));
            }

            return state;
        }

        private async Task TransitToState(StateMachineStateTransition stateTransition)
        {
            // SameStateTransition is compared by reference, and its StateType and StateArgs throw,
            // so the loop must stop on it before reading them. Example: from null, an
            // InitializingStateTransition exits nothing and enters InitializingState; if that
            // Enter returns a transition to AuthenticationRequiredState, InitializingState.Exit
            // runs and the new state is entered, ending once an Enter returns SameStateTransition.
            while (stateTransition != StateMachineStateTransition.SameStateTransition)
            {
                if (_currentState != null)
                {
                    _currentState.Exit();
                }

                _currentState = StateGet(stateTransition.StateType);

                stateTransition = await _currentState.Enter(stateTransition.StateArgs);
            }
        }
    }
}
