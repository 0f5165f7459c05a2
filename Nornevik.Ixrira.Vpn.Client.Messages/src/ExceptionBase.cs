/*
 * Abstract base for exceptions that carry a register message ID, so
 * MessageManager.Log(ExceptionBase) can log them under that ID with the arguments the subclass
 * supplies.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	[Serializable()]
	public abstract class ExceptionBase :
		Exception
	{
		public abstract string MessageId { get; }

		public ExceptionBase() : base() { }

		public ExceptionBase(string message) : base(message) { }

		public ExceptionBase(string message, Exception innerException)
			: base(message, innerException) { }

		protected ExceptionBase(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// Null here; MessageManager.MessageFormat replaces null arguments with an empty array
		/// before formatting.
		/// </summary>
		public virtual object[] LogEntryArgsGet() => null;

		public virtual object[] MessageContentArgsGet() => null;
	}
}
