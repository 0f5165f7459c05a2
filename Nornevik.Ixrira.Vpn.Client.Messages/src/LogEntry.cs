/*
 * Immutable log record an external IMessageRepository returns; MessageManager.LogPerform uses
 * Message as a format string and routes it by Severity and Category.
 */
using Nornevik.Util;
using Nornevik.Util.Logging;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	public class LogEntry
	{
		public Severity Severity { get; }

		public string Category { get; }

		public string MessageId { get; }

		public string Message { get; }


		public LogEntry(
			string messageId,
			string message,
			Severity severity,
			string category)
		{
			// Only the three strings are null-checked; Severity is taken as given.
			if (messageId == null)
				throw Error.ArgumentNull(nameof(messageId));

			if (message == null)
				throw Error.ArgumentNull(nameof(message));

			if (category == null)
				throw Error.ArgumentNull(nameof(category));

			this.MessageId = messageId;
			this.Severity = severity;
			this.Category = category;
			this.Message = message;
		}
	}
}
