/*
 * Flattens a MessageContent into read-only strings plus a MessageAction for the native side. The
 * constructors chain down to the last one. The id-based constructors first fetch content through
 * the supplied delegate, and the constructors without an action use Default. HelpUri becomes its
 * string form, or null when no URI is set.
 */
using System;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
	public class MessageContentWrapper
	{
		/// <summary>
		/// Maps a message id to content; the caller of each id-based constructor supplies it.
		/// </summary>
		public delegate MessageContent ContentGetDelegate(string messageId);

		public MessageContentWrapper(ContentGetDelegate contentGetDelegate, string messageId) : this(contentGetDelegate, messageId, MessageAction.Default)
		{
		}

		public MessageContentWrapper(ContentGetDelegate contentGetDelegate, string messageId, MessageAction messageAction) : this(GetMessageContentFromResources(contentGetDelegate, messageId), messageAction)
		{
		}

		public MessageContentWrapper(MessageContent messageContent) : this(messageContent, MessageAction.Default)
		{
		}

		/// <summary>
		/// messageContent must not be null, because its members are read without a check; a
		/// delegate that returns null therefore fails here.
		/// </summary>
		public MessageContentWrapper(MessageContent messageContent, MessageAction messageAction)
		{
			MessageAction = messageAction;
			Title = messageContent.Title;
			Text = messageContent.Text;
			Information = messageContent.Information;
			HelpUri = messageContent.HelpUri?.ToString();
		}

		public MessageAction MessageAction { get; }

		public string Title { get; }

		public string Text { get; }

		public string Information { get; }

		public string HelpUri { get; }

		/// <summary>
		/// When the delegate throws, this writes a fatal log entry with the id and then rethrows,
		/// so the constructor fails and no wrapper is built.
		/// </summary>
		private static MessageContent GetMessageContentFromResources(ContentGetDelegate contentGetDelegate, string messageId)
		{
		    try
		    {
		        return contentGetDelegate.Invoke(messageId);
		    }
            catch (Exception exception)
		    {
                LoggerService.Fatal(Constants.LogCategory.EntryPoint, $"Unable to get resource message content for id: {messageId}", Constants.LogId.EntryPoint.ResourceGetException);

                throw exception;
		    }
		}

		public override string ToString()
		{
		    return string.Format("messageAction: {0}; Title: {1}; Text: {2}; Information: {3}; HelpUri: {4};", MessageAction, Title, Text, Information, HelpUri);
		}
	}
}
