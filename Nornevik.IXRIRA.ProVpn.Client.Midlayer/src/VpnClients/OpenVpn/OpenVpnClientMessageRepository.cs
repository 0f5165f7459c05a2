using System;
using System.Collections.Generic;
using System.Linq;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn
{
	/// <summary>
	/// Maps OpenVPN error ids to UI text and log entries; both tables use the same six ids.
	/// </summary>
	internal class OpenVpnClientMessageRepository : IMessageRepository
	{
		// ===========================================================
		//  VARIABLES
		// ===========================================================
		private Dictionary<string, MessageContent> _messageContents;
		private Dictionary<string, LogEntry> _messageLogs;

		// ===========================================================
		//  PROPERTIES: Private
		// ===========================================================
		private Dictionary<string, MessageContent> MessageContents
		{
			// The table is built on first use, with no locking.
			get
			{
				if (_messageContents == null)
				{
					// The help link is parsed once here and shared by the entries that have one.
					Uri osxOpenVpnHelpUri = new Uri(OpenVpnMessages.OSX_OpenVpn_HelpUrl);

					// Create a message content dictionary with all the available message contents to be used by the OpenVpnClient.
					_messageContents = new Dictionary<string, MessageContent>
					{
						["VPN.OVPN.100001"] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_ConnectionFailed_Title, text: OpenVpnMessages.OSX_OpenVpn_ConnectionFailed_Text, information: OpenVpnMessages.OSX_OpenVpn_ConnectionFailed_Info, helpUri: osxOpenVpnHelpUri),
						["VPN.OVPN.100002"] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_AuthFailed_Title, text: OpenVpnMessages.OSX_OpenVpn_AuthFailed_Text, information: OpenVpnMessages.OSX_OpenVpn_AuthFailed_Info, helpUri: null),
						["VPN.OVPN.100003"] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_ConfigurationError_Title, text: OpenVpnMessages.OSX_OpenVpn_ConfigurationError_Text, information: null, helpUri: osxOpenVpnHelpUri),
						["VPN.OVPN.100004"] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_ServerNoResponse_Title, text: OpenVpnMessages.OSX_OpenVpn_ServerNoResponse_Text, information: null, helpUri: osxOpenVpnHelpUri),
						["VPN.OVPN.100005"] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_PostAuthError_Title, text: OpenVpnMessages.OSX_OpenVpn_PostAuthError_Text, information: null, helpUri: null),
						["VPN.OVPN.100006"] = new MessageContent(title: OpenVpnMessages.OSX_OpenVpn_PrematureTermination_Title, text: OpenVpnMessages.OSX_OpenVpn_PrematureTermination_Text, information: OpenVpnMessages.OSX_OpenVpn_PrematureTermination_Info, helpUri: osxOpenVpnHelpUri)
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
						{ "VPN.OVPN.100001", CreateLogEntry("VPN.OVPN.100001", OpenVpnLogs.ConnectionFailed_Log, Severity.Error) },
						{ "VPN.OVPN.100002", CreateLogEntry("VPN.OVPN.100002", OpenVpnLogs.AuthFailed_Log, Severity.Error) },
						{ "VPN.OVPN.100003", CreateLogEntry("VPN.OVPN.100003", OpenVpnLogs.ConfigurationError_Log, Severity.Error) },
						{ "VPN.OVPN.100004", CreateLogEntry("VPN.OVPN.100004", OpenVpnLogs.ServerNoResponse_Log, Severity.Error) },
						{ "VPN.OVPN.100005", CreateLogEntry("VPN.OVPN.100005", OpenVpnLogs.PostAuthError_Log, Severity.Error) },
						{ "VPN.OVPN.100006", CreateLogEntry("VPN.OVPN.100006", OpenVpnLogs.PrematureTermination_Log, Severity.Error) }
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

			// With arguments, the text becomes a format string and a new copy is made, leaving the
			// cached entry alone.
			if (messageContent != null && args.Any())
			{
				// Create new format object from message content with filled args.
				messageContent = new MessageContent(title: messageContent.Title, text: string.Format(messageContent.Text, args), information: messageContent.Information, helpUri: messageContent.HelpUri);
			}

			return messageContent;
		}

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
