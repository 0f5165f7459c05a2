/*
 * Reports that a state was asked to handle an event type it does not override, carrying the state
 * and event type names for logging.
 */
using Nornevik.Ixrira.Vpn.Client.Messages;
using System;
using System.Runtime.Serialization;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    [Serializable]
    class EventNotSupportedException : ExceptionBase
    {
        public override String MessageId
        {
            // Returned as the exception's message identifier; the same string is used by every
            // instance.
            get { return "ENG.SM.000005"; }
        }

        readonly String _stateTypeName = String.Empty;
        readonly String _eventTypeName = String.Empty;

        public EventNotSupportedException()
        {
        }

        public EventNotSupportedException(String message)
            : base(message)
        {
        }

        public EventNotSupportedException(String stateTypeName, String eventTypeName)
        {
            _stateTypeName = stateTypeName;
            _eventTypeName = eventTypeName;
        }

        public EventNotSupportedException(String message, String stateTypeName, String eventTypeName)
            : base(message)
        {
            _stateTypeName = stateTypeName;
            _eventTypeName = eventTypeName;
        }

        public EventNotSupportedException(String message, Exception inner)
            : base(message, inner)
        {
        }

        protected EventNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override Object[] LogEntryArgsGet()
        {
            // Supplies the two names as log arguments in state-then-event order; if ConnectedState
            // is sent a LogoutRequestedEvent it does not handle, this yields {"ConnectedState",
            // "LogoutRequestedEvent"}. Constructors without the names, including the serialization
            // one, leave both as String.Empty.
            return new Object[] { _stateTypeName, _eventTypeName };
        }
    }
}
