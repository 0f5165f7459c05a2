/*
 * Wraps a StateMachineStateTransition as event data; the constructor throws ArgumentNullException
 * for null, so StateTransition is never null.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    class StateTransitionRequestedEventArgs : EventArgs
    {
        public StateMachineStateTransition StateTransition
        {
            get;
        }

        public StateTransitionRequestedEventArgs(StateMachineStateTransition stateTransition)
        {
            if (stateTransition == null)
            {
                throw new ArgumentNullException("stateTransition");
            }

            StateTransition = stateTransition;
        }
    }
}
