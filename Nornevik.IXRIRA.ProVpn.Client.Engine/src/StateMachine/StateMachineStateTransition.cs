/*
 * Describes a move to a target state: StateType names the state class to look up, and StateArgs is
 * passed to its Enter. The generic subclass fixes both from its type parameters, and the shared
 * SameStateTransition instance tells the machine to stay in the current state.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    abstract class StateMachineStateTransition
    {
        /// <summary>
        /// A single shared instance, so callers can test for it by reference; its properties throw
        /// NotSupportedException because it names no target.
        /// </summary>
        private static readonly StateMachineStateTransition _sameStateTransition = new EmptyStateTransition();

        public abstract Type StateType { get; }

        public abstract StateMachineStateArgs StateArgs { get; }

        public static StateMachineStateTransition SameStateTransition
        {
            get { return StateMachineStateTransition._sameStateTransition; }
        }

        protected StateMachineStateTransition()
        {
        }

        private class EmptyStateTransition : StateMachineStateTransition
        {
            public override StateMachineStateArgs StateArgs
            {
                get
                {
                    throw new NotSupportedException();
                }
            }

            public override Type StateType
            {
                get
                {
                    throw new NotSupportedException();
                }
            }
        }
    }

    /// <summary>
    /// Constraining TState to StateMachineState&lt;TStateArgs&gt; ties the argument type to the
    /// state, so the cast in that state's Enter succeeds for arguments passed this way; null args
    /// are rejected when the transition is built.
    /// </summary>
    abstract class StateMachineStateTransition<TState, TStateArgs> : StateMachineStateTransition 
        where TState : StateMachineState<TStateArgs> 
        where TStateArgs : StateMachineStateArgs
    {
        private readonly StateMachineStateArgs _stateArgs = null;

        public override Type StateType
        {
            get { return typeof(TState); }
        }

        public override StateMachineStateArgs StateArgs
        {
            get { return _stateArgs; }
        }

        public StateMachineStateTransition(TStateArgs stateArgs)
        {
            if (null == stateArgs)
            {
                throw new ArgumentNullException("stateArgs");
            }

            _stateArgs = stateArgs;
        }
    }
}
