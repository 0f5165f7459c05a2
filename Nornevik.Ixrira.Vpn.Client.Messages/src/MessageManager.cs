/*
 * Resolves message IDs to log output and to user-facing content. Each lookup tries MessageRegister
 * first, then each registered IMessageRepository in registration order, keeping the first non-null
 * answer and throwing if none answers. Log text comes from resources, is formatted with the
 * caller's arguments and goes to a LoggerService method chosen by severity. Content is built from
 * resource keys, formatted, then passed through optional field overrides. Repositories and the
 * override repository are instance state, so lookups see only what was registered before them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Nornevik.Util;
using Nornevik.Util.Logging;

using SR = Nornevik.Ixrira.Vpn.Client.Messages.Properties.Resources;


namespace Nornevik.Ixrira.Vpn.Client.Messages
{
	class MessageManager
		: IMessageManager
	{
		// -----------------------------------------------------------------------------
		delegate void LogAction(
			string category,
			string message,
			string messageId);

		/// <summary>
		/// Maps a severity to its LogAction; LogActionGet and DiagnosticsLogActionGet are the two
		/// implementations passed to LogPerform.
		/// </summary>
		delegate LogAction LogActionGetter(
			Severity severity);


		// -----------------------------------------------------------------------------
		IList<IMessageRepository> _messageRepositories { get; }

		/// <summary>
		/// Optional; while null, MessageValueOverridesApply returns content unchanged. Setting it
		/// again replaces it, and null turns overrides off.
		/// </summary>
		IMessageValueOverrideRepository _messageValueOverrideRepository;


		// -----------------------------------------------------------------------------
		protected virtual IDictionary<string, MessageInfo> Messages
		{
			// Virtual so a subclass can supply another table; every internal lookup reads through
			// it in MessageInfoGetTry.
			get { return MessageRegister.Messages; }
		}


		// -----------------------------------------------------------------------------
		public MessageManager()
		{
			this._messageRepositories = new List<IMessageRepository>();
		}


		// -----------------------------------------------------------------------------
		public void MessageValueOverrideRepositorySet(
			IMessageValueOverrideRepository repository)
		{
			this._messageValueOverrideRepository = repository;
		}


		// -----------------------------------------------------------------------------
		public void MessageRepositoryRegister(
			IMessageRepository messageRepository)
		{
			if (messageRepository == null)
				throw Error.ArgumentNull(nameof(messageRepository));

			// Contains compares with the repository's Equals; registering the same repository
			// again throws instead of adding it.
			if (this._messageRepositories.Contains(messageRepository))
				throw Error.Argument(@"Element already added.");

			// Order matters: lookups ask repositories in registration order and keep the first
			// non-null result.
			this._messageRepositories.Add(messageRepository);
		}


		// -----------------------------------------------------------------------------
		public MessageContent MessageContentGet(
			string id,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			MessageContent messageContent = null;

			// 1: Get internal.
			MessageInfo messageInfo;

			// A register entry without MessageContentInfo falls through to the repositories, so an
			// ID can log internally and still get its content externally.
			if (this.MessageInfoGetTry(id, out messageInfo) == true
				&& messageInfo.MessageContentInfo != null)
			{
				messageContent = this.MessageContentGet(
					messageInfo.MessageContentInfo,
					args);
			}

			// 1: Get external.
			if (messageContent == null)
			{
				// Select is lazy, so FirstOrDefault stops at the first repository that returns
				// content and later ones are not called.
				messageContent = this._messageRepositories
					.Select(r => r.MessageContentGet(id, args))
					.FirstOrDefault(item => item != null);

				if (messageContent == null)
					throw new MessageContentIsNotRegisteredException(id);
			}

			// 2: Apply overrides.
			messageContent = this.MessageValueOverridesApply(id, messageContent);

			return messageContent;
		}


		// -----------------------------------------------------------------------------
		public void DiagnosticsLog(
			string id,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			// Resolves the ID the same way as Log, but every severity goes to
			// LoggerService.DiagnosticsLog.
			this.LogPerform(this.DiagnosticsLogActionGet, id, null, args);
		}

		public void Log(
			string id,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			this.LogPerform(this.LogActionGet, id, null, args);
		}

		public void Log(
			string id,
			Exception exception,
			params object[] args)
		{
			if (id == null)
				throw Error.ArgumentNull(nameof(id));

			if (exception == null)
				throw Error.ArgumentNull(nameof(exception));

			this.LogPerform(this.LogActionGet, id, exception, args);
		}

		public void Log(ExceptionBase exception)
		{
			if (exception == null)
				throw Error.ArgumentNull(nameof(exception));

			// Logs under the exception's own MessageId with its LogEntryArgsGet values; the
			// exception's ToString text is appended after the formatted message.
			this.Log(
				exception.MessageId,
				exception,
				exception.LogEntryArgsGet());
		}


		// -----------------------------------------------------------------------------
		protected virtual string ResourceStringGet(
			string resourceKey,
			CultureInfo culture)
		{
			// Virtual so a subclass can read strings elsewhere; a key with no resource yields null
			// from GetString.
			return SR.ResourceManager.GetString(resourceKey, culture);
		}


		// -----------------------------------------------------------------------------
		void LogPerform(
			LogActionGetter logActionGetter,
			string id,
			Exception exception,
			params object[] args)
		{
			string message = null;
			Severity severity = Severity.Info;
			string category = null;
			string messageId = null;

			MessageInfo messageInfo;

			// 1: Get internal.
			if (this.MessageInfoGetTry(id, out messageInfo) == true)
			{
				// Text is read on each call in SR.Culture, so a culture change takes effect on the
				// next log.
				message = this.ResourceStringGet(messageInfo.LogMessageResourceKey);
				severity = messageInfo.Severity;
				category = messageInfo.Category;
				// Passes the short ID, such as "100003", not the full lookup key.
				messageId = messageInfo.MessageId;
			}
			else
			{
				// 2: Get external.
				var logEntry = this._messageRepositories
					.Select(r => r.LogEntryGet(id))
					.FirstOrDefault(f => f != null);

				// An unresolved ID throws instead of logging; that exception's own ID is
				// registered, so the caller can log it.
				if (logEntry == null)
					throw new MessageIdIsNotFoundException(id);

				messageId = logEntry.MessageId;
				message = logEntry.Message;
				category = logEntry.Category;
				severity = logEntry.Severity;
			}

			// Formatting happens before the target is chosen, so a bad template or too few
			// arguments throws FormatException before any logging.
			message = this.MessageFormat(message, exception, args);

			// A severity outside the six handled values makes LogActionGet throw
			// NotImplementedException.
			var logAction = logActionGetter(severity);

			logAction(
				category,
				message,
				messageId);
		}


		// -----------------------------------------------------------------------------
		string MessageFormat(
			string message,
			Exception exception,
			params object[] args)
		{
			// Null arguments, as from ExceptionBase.LogEntryArgsGet, become empty, so a template
			// without placeholders still formats; "Id '{0}'" with { "x" } gives "Id 'x'".
			if (args == null)
				args = new object[0];

			message = string.Format(message, args);

			// ToString adds the exception type, message, inner exceptions and stack trace on a new
			// line.
			if (exception != null)
				message = $@"{message}{Environment.NewLine}{exception.ToString()}";

			return message;
		}


		// -----------------------------------------------------------------------------
		string ResourceStringGet(
			string resourceKey)
		{
			// With a null SR.Culture, ResourceManager uses the current UI culture.
			return this.ResourceStringGet(resourceKey, SR.Culture);
		}


		// -----------------------------------------------------------------------------
		bool MessageInfoGetTry(
			string id,
			out MessageInfo messageInfo)
		{
			messageInfo = null;

			// A key mapped to null also gives false.
			if (this.Messages.ContainsKey(id) == true)
				messageInfo = this.Messages[id];

			return messageInfo != null;
		}


		// -----------------------------------------------------------------------------
		LogAction DiagnosticsLogActionGet(
			Severity severity)
		{
			// The closure captures severity, so DiagnosticsLog receives it alongside the three
			// LogAction values.
			return delegate (
				string category,
				string message,
				string messageId)
			{
				LoggerService.DiagnosticsLog(
					severity,
					category,
					message,
					messageId);
			};
		}

		LogAction LogActionGet(
			Severity severity)
		{
			LogAction logAction;

			switch (severity)
			{
				case Severity.Fatal:
					logAction = LoggerService.Fatal;
					break;

				case Severity.Error:
					logAction = LoggerService.Error;
					break;

				case Severity.Warn:
					logAction = LoggerService.Warn;
					break;

				case Severity.Info:
					logAction = LoggerService.Info;
					break;

				case Severity.Debug:
					// The Debug and Trace wrappers pass only category and message, so the message
					// ID is not logged for those severities.
					logAction = delegate (
						string category,
						string message,
						string messageId)
						{
							LoggerService.Debug(category, message);
						};
					break;

				case Severity.Trace:
					logAction = delegate (
						string category,
						string message,
						string messageId)
						{
							LoggerService.Trace(category, message);
						};
					break;

				default:
					throw new NotImplementedException($@"Log action for ""{severity}"" severity is not implemented.");
			}

			return logAction;
		}


		// -----------------------------------------------------------------------------
		MessageContent MessageContentGet(
			MessageContentInfo messageContentInfo,
			object[] args)
		{
			// Only the text is formatted with args; title, info and help URL are used as stored.
			var title = this.ResourceStringGet(messageContentInfo.TitleResourceKey);
			var text = this.ResourceStringGet(messageContentInfo.TextResourceKey);

			var info = messageContentInfo.InfoResourceKey != null
				? this.ResourceStringGet(messageContentInfo.InfoResourceKey)
				: null;

			// A missing help-URL resource passes null to new Uri, which throws; a relative one
			// throws UriFormatException.
			var helpUri = messageContentInfo.HelpUrlResourceKey != null
				? new Uri(this.ResourceStringGet(messageContentInfo.HelpUrlResourceKey))
				: null;

			return new MessageContent(title, string.Format(text, args), info, helpUri);
		}
		
		/// <summary>
		/// Overrides apply to content from either source and are keyed by the full ID. Example:
		/// content titled "A" with text "B" and a single Text override "C" becomes title "A", text
		/// "C".
		/// </summary>
		MessageContent MessageValueOverridesApply(
			string messageId,
			MessageContent messageContent)
		{		
			MessageContent overridenMessageContent = null;

			if (this._messageValueOverrideRepository != null)
			{
				var messageValueOverrides =
					this._messageValueOverrideRepository.MessageValueOverridesGet(
						messageId);


				if (messageValueOverrides.IsNullOrEmpty() == false)
				{
					// The first override for a field wins; one whose Value is null keeps the
					// original field, through the ?? fallbacks below.
					Func<MessageField, string> valueGet = messageField => messageValueOverrides
						.FirstOrDefault(item => item.MessageField == messageField)?.Value;


					var title = valueGet(MessageField.Title) ?? messageContent.Title;
					var text = valueGet(MessageField.Text) ?? messageContent.Text;
					var info = valueGet(MessageField.Info) ?? messageContent.Information;

					// An override help URL must parse as an absolute URI, or ToUri throws.
					var helpUrl = valueGet(MessageField.HelpUrl)?.ToUri()
						?? messageContent.HelpUri;

					overridenMessageContent = new MessageContent(title, text, info, helpUrl);
				}
			}

			return overridenMessageContent ?? messageContent;
		}


		// -----------------------------------------------------------------------------
	}
}
