/*
 * Immutable register entry: a dotted log-entry ID split into category and short message ID, plus
 * severity, the log-text resource key and optional content keys.
 */
using Nornevik.Util;
using Nornevik.Util.Logging;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	public class MessageInfo
	{
		const string Separator = @".";

		public string LogEntryId { get; }

		public string MessageId { get; }

		public Severity Severity { get; }

		public string Category { get; }

		public string LogMessageResourceKey { get; }

		public MessageContentInfo MessageContentInfo { get; }


		public MessageInfo(
			string logEntryId,
			Severity severity,
			string logMessageResourceKey,
			MessageContentInfo messageContentInfo = null)
		{
			if (logEntryId == null)
				throw Error.ArgumentNull(nameof(logEntryId));

			if (logMessageResourceKey == null)
				throw Error.ArgumentNull(nameof(logMessageResourceKey));

			// Splits at the last dot: "ENG.ACC.100003" gives Category "ENG.ACC" and MessageId
			// "100003". An ID with no dot gives -1, and Substring(0, -1) throws
			// ArgumentOutOfRangeException.
			var lastIndex = logEntryId.LastIndexOf(Separator);

			this.LogEntryId = logEntryId;

			this.MessageId = logEntryId.Substring(
				lastIndex + 1,
				logEntryId.Length - lastIndex - 1);

			this.Severity = severity;
			this.Category = logEntryId.Substring(0, lastIndex);
			this.LogMessageResourceKey = logMessageResourceKey;
			this.MessageContentInfo = messageContentInfo;
		}
	}
}
