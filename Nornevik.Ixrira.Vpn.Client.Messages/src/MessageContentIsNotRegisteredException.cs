/*
 * Thrown by MessageManager.MessageContentGet when neither the register nor any repository yields
 * content for an ID; it logs under its own fixed ID.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	[Serializable()]
	public class MessageContentIsNotRegisteredException :
		ExceptionBase
	{
		public override string MessageId => "MSG.GEN.000002";

		string _messageId;


		public MessageContentIsNotRegisteredException() :
			this(null) { }

		public MessageContentIsNotRegisteredException(string messageId) :
			this(messageId, null) { }

		/// <summary>
		/// The ID is interpolated into the message; a null ID gives empty quotes.
		/// </summary>
		public MessageContentIsNotRegisteredException(
			string messageId,
			Exception inner) :
			base($@"Message content for the message with ID '{messageId}' was not registered.", inner)

		{
			this._messageId = messageId;
		}

		protected MessageContentIsNotRegisteredException(
			SerializationInfo info,
			StreamingContext context) :
			base(info, context) { }


		/// <summary>
		/// The missing ID becomes argument {0} of the log template looked up by MessageId.
		/// </summary>
		public override object[] LogEntryArgsGet() => new object[] { this._messageId };

		public override object[] MessageContentArgsGet() => null;
	}
}
