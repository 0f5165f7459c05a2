/*
 * Carries the transition that the notifying state returns once it is asked to exit, plus an
 * optional message id to show at that point; the transition is required, but the message id may be
 * null.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args
{
    internal class NotifyingStateArgs : StateMachineStateArgs
    {
        public readonly StateMachineStateTransition NextStateTransition;
        public readonly string MessageId;

        public NotifyingStateArgs(
            StateMachineStateTransition nextStateTransition,
            string messageId = null)
        {
            if (nextStateTransition == null) { throw Error.ArgumentNull(nameof(nextStateTransition)); }

            NextStateTransition = nextStateTransition;
            MessageId = messageId;
        }
    }
}
