/*
 * Serves display content and log entries for the six message ids the client can report. Each table
 * is built by its private property on first access and kept for the life of the repository.
 * Looking up an unknown id returns null instead of throwing. Content text can be filled with
 * format arguments on each call, which returns a fresh MessageContent and leaves the stored one
 * unchanged. Log entries split each id at its last dot into a category and a log id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn
{
	internal class OpenVpnClientMessageRepository : IMessageRepository
	{
		// ===========================================================
		//  VARIABLES
		// ===========================================================
		private Dictionary<string, MessageContent> _messageContents;
		/// <summary>
		/// Null until MessageLogs is first read.
		/// </summary>
		private Dictionary<string, LogEntry> _messageLogs;

		// ===========================================================
		//  PROPERTIES: Private
		// ===========================================================
		private Dictionary<string, MessageContent> MessageContents
		{
			get
			{
				if (_messageContents == null)
				{
					// One Uri is shared by the four entries that link to help; the other two have
					// none. A malformed URL constant would throw here on first access.
					Uri osxOpenVpnHelpUri = new Uri(OpenVpnMessages.OSX_OpenVpn_HelpUrl);

					// Create a message content dictionary with all the available message contents to be used by the OpenVpnClient.
					_messageContents = new Dictionary<string, MessageContent>
					{
						[MessageIds.ConnectionFailed] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_ConnectionFailed_Title, text: OpenVpnMessages.OSX_OpenVpn_ConnectionFailed_Text, information: OpenVpnMessages.OSX_OpenVpn_ConnectionFailed_Info, helpUri: osxOpenVpnHelpUri),
						[MessageIds.AuthFailed] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_AuthFailed_Title, text: OpenVpnMessages.OSX_OpenVpn_AuthFailed_Text, information: OpenVpnMessages.OSX_OpenVpn_AuthFailed_Info, helpUri: null),
						[MessageIds.ConfigurationError] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_ConfigurationError_Title, text: OpenVpnMessages.OSX_OpenVpn_ConfigurationError_Text, information: null, helpUri: osxOpenVpnHelpUri),
						[MessageIds.ServerNoResponse] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_ServerNoResponse_Title, text: OpenVpnMessages.OSX_OpenVpn_ServerNoResponse_Text, information: null, helpUri: osxOpenVpnHelpUri),
						[MessageIds.PostAuthError] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_PostAuthError_Title, text: OpenVpnMessages.OSX_OpenVpn_PostAuthError_Text, information: null, helpUri: null),
						[MessageIds.PrematureTermination] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_PrematureTermination_Title, text: OpenVpnMessages.OSX_OpenVpn_PrematureTermination_Text, information: OpenVpnMessages.OSX_OpenVpn_PrematureTermination_Info, helpUri: osxOpenVpnHelpUri)
					};
				}

				return _messageContents;
			}
		}

		private Dictionary<string, LogEntry> MessageLogs
		{
			get
			{
				if (_messageLogs == null)
				{
					// Create a log dictionary with all the logs to be used by the OpenVpnClient.
					_messageLogs = new Dictionary<string, LogEntry>
					{
						{ MessageIds.ConnectionFailed, CreateLogEntry(MessageIds.ConnectionFailed, OpenVpnLogs.ConnectionFailed_Log, Severity.Error) },
						{ MessageIds.AuthFailed, CreateLogEntry(MessageIds.AuthFailed, OpenVpnLogs.AuthFailed_Log, Severity.Error) },
						{ MessageIds.ConfigurationError, CreateLogEntry(MessageIds.ConfigurationError, OpenVpnLogs.ConfigurationError_Log, Severity.Error) },
						{ MessageIds.ServerNoResponse, CreateLogEntry(MessageIds.ServerNoResponse, OpenVpnLogs.ServerNoResponse_Log, Severity.Error) },
						{ MessageIds.PostAuthError, CreateLogEntry(MessageIds.PostAuthError, OpenVpnLogs.PostAuthError_Log, Severity.Error) },
						{ MessageIds.PrematureTermination, CreateLogEntry(MessageIds.PrematureTermination, OpenVpnLogs.PrematureTermination_Log, Severity.Error) }
					};
				}

				return _messageLogs;
			}
		}

		// ===========================================================
		//  METHODS: Public
		// ===========================================================
		public MessageContent MessageContentGet(string id, params object[] args)
		{
			// An unknown id gives null, so the message manager can look further.
			MessageContents.TryGetValue(id, out MessageContent messageContent);

			// With no arguments the stored instance itself is returned. With any arguments only
			// Text is formatted: for example, Text "{0} failed" with args "X" gives "X failed",
			// while title, information and help link are copied. A placeholder index beyond the
			// arguments makes string.Format throw FormatException.
			if (messageContent != null && args.Any())
			{
				// Create new format object from message content with filled args.
				messageContent = new MessageContent(title: messageContent.Title, text: string.Format(messageContent.Text, args), information: messageContent.Information, helpUri: messageContent.HelpUri);
			}

			return messageContent;
		}

		/// <summary>
		/// A null id throws from the dictionary lookup, as it does in MessageContentGet.
		/// </summary>
		public LogEntry LogEntryGet(string id)
		{
			// An unknown id gives null, so the message manager can look further.
			MessageLogs.TryGetValue(id, out LogEntry logEntry);
			return logEntry;
		}

		// ===========================================================
		//  METHODS: Private
		// ===========================================================
		private static LogEntry CreateLogEntry(string messageId, string logMessage, Severity severity)
		{
			// Get category substring.
			int lastIndex = messageId.LastIndexOf(".", StringComparison.Ordinal);

			string category = messageId.Substring(0, lastIndex);
			string logId = messageId.Substring(lastIndex + 1);

			return new LogEntry(logId, logMessage, severity, category);
		}
	}
}
