/*
 * Thrown by MessageManager.LogPerform when an ID is neither in MessageRegister nor returned by any
 * repository's LogEntryGet. Its own ID is in the register, so logging it resolves internally.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	[Serializable()]
	public class MessageIdIsNotFoundException :
		ExceptionBase
	{
		public override string MessageId { get; } = "MSG.GEN.000001";

		string _messageId;


		public MessageIdIsNotFoundException() :
			this(null) { }

		/// <summary>
		/// The parameterless constructor passes null here, so the default message shows empty
		/// quotes.
		/// </summary>
		public MessageIdIsNotFoundException(string messageId) :
			this(messageId, $@"Message with ID '{messageId}' was not found.") { }

		public MessageIdIsNotFoundException(string messageId, string message) :
			this(messageId, message, null) { }

		public MessageIdIsNotFoundException(
			string messageId,
			string message,
			Exception inner) :
			base(message, inner)
		{
			this._messageId = messageId;
		}

		protected MessageIdIsNotFoundException(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context) { }


		/// <summary>
		/// The unresolved ID becomes argument {0} of the registered log template.
		/// </summary>
		public override object[] LogEntryArgsGet() => new object[] { this._messageId };

		public override object[] MessageContentArgsGet() => null;
	}
}
