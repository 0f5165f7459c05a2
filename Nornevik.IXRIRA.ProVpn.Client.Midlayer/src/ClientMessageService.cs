/*
 * Receives error-show calls from the engine for each client state, turns each message id into a
 * MessageContentWrapper with a suggested MessageAction, and sends it to the native side through
 * the injected IInteropSendMessage. Message content is fetched by the injected ContentGetDelegate
 * while the wrapper is being built, so a failed lookup surfaces as an exception from the show
 * method. Authentication-required, authenticating and notifying errors share one id-to-action
 * mapping and go out as AuthenticatingStateError. Server-selecting and connecting errors both go
 * out as ConnectingStateError. Each call is traced on entry and again around the native send.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
	public class ClientMessageService : IMessageService
	{
		/// <summary>
		/// Receives every outgoing error; the constructor rejects null, so no method checks it
		/// again.
		/// </summary>
		private readonly IInteropSendMessage _nativeMessageSend;
		/// <summary>
		/// Resolves a message id to its display content and is handed to each wrapper built here.
		/// </summary>
		private readonly MessageContentWrapper.ContentGetDelegate _messageContentGetDelegate;

		public ClientMessageService(IInteropSendMessage nativeMessageSend, MessageContentWrapper.ContentGetDelegate messageContentGetDelegate)
		{
			if (nativeMessageSend == null)
			{
				throw new ArgumentNullException(nameof(nativeMessageSend));
			}

			if (messageContentGetDelegate == null)
			{
				throw new ArgumentNullException(nameof(messageContentGetDelegate));
			}

			_nativeMessageSend = nativeMessageSend;
			_messageContentGetDelegate = messageContentGetDelegate;
		}

		public void AuthenticationRequiredStateErrorShow(string messageId)
		{
			Log($"Engine => Midlayer::AuthenticationRequiredStateErrorShow; {messageId}.");

			HandleAuthenticatingStateErrorShow(messageId);
		}

		public void AuthenticatingStateErrorShow(string messageId)
		{
			Log($"Engine => Midlayer::AuthenticatingStateErrorShow; {messageId}.");

			HandleAuthenticatingStateErrorShow(messageId);
		}

		public void LoadingFailedStateErrorShow(string messageId)
		{
			Log($"Engine => Midlayer::LoadingFailedStateErrorShow; {messageId}.");

			// Loading failures offer Retry whatever the id is.
			MessageContentWrapper messageContent = new MessageContentWrapper(_messageContentGetDelegate, messageId, MessageAction.Retry);
			_nativeMessageSend.LoadingFailedStateError(messageContent);

			Log($"Midlayer => Native::LoadingFailedStateError; {messageId}.");
		}

		public void NotifyingStateErrorShow(string messageId)
		{
			Log($"Engine => Midlayer::NotifyingStateErrorShow; {messageId}.");

			HandleAuthenticatingStateErrorShow(messageId);
		}

		public void ServerSelectingStateErrorShow(string messageId)
		{
			Log($"Engine => Midlayer::ServerSelectingStateErrorShow; {messageId}.");

			// Server-selecting errors reuse the connecting-state channel with the Default action.
			_nativeMessageSend.ConnectingStateError(new MessageContentWrapper(_messageContentGetDelegate, messageId));

			Log($"Midlayer => Native::ConnectingStateError; {messageId}.");
		}

		public void ConnectingStateErrorShow(string messageId)
        {
            Log($"Engine => Midlayer::ConnectingStateErrorShow; {messageId}.");

            MessageAction messageAction;

            // Only the configuration-error id asks for Restart; any other id gets Default.
            switch (messageId)
            {
                case MessageIds.ConfigurationError:
                    messageAction = MessageAction.Restart;
                    break;

                default:
                    messageAction = MessageAction.Default;
                    break;
            }

            _nativeMessageSend.ConnectingStateError(new MessageContentWrapper(_messageContentGetDelegate, messageId, messageAction));

            Log($"Midlayer => Native::ConnectingStateError; {messageId}.");
        }

		public void ConnectedStateErrorShow(string messageId)
		{
			Log($"Engine => Midlayer::ConnectedStateErrorShow; {messageId}.");
			
			MessageContentWrapper content = new MessageContentWrapper(_messageContentGetDelegate, messageId);
			_nativeMessageSend.ConnectedStateError(content);

			Log($"Midlayer => Native::ConnectedStateError; {messageId}.");
		}

		/// <summary>
		/// Shared id-to-action mapping: an id starting with "ENG.DA." gets Retry, three exact ids
		/// get Retry, Renew or ChangePassword, and any other id gets Default. messageId must not be
		/// null, because StartsWith is called on it.
		/// </summary>
		private void HandleAuthenticatingStateErrorShow(string messageId)
		{
			MessageAction messageAction;

			// The prefix test ignores case, so "eng.da.1" matches as well as "ENG.DA.1".
			if (messageId.StartsWith("ENG.DA.", StringComparison.OrdinalIgnoreCase))
			{
				messageAction = MessageAction.Retry;
			}
			else
				switch (messageId)
				{
					case "ENG.ACC.100001":
						messageAction = MessageAction.Retry;
						break;

					case "ENG.ACC.100004":
						messageAction = MessageAction.Renew;
						break;

					case "ENG.ACC.100002":
						messageAction = MessageAction.ChangePassword;
						break;

					default:
						messageAction = MessageAction.Default;
						break;
				}

			// Here the trace is written before the send, so it appears even when building the
			// wrapper throws.
			Log($"Midlayer => Native::AuthenticatingStateError; {messageId}.");
			_nativeMessageSend.AuthenticatingStateError(new MessageContentWrapper(_messageContentGetDelegate, messageId, messageAction));
		}

		/// <summary>
		/// All entries go to the entry-point category at trace level.
		/// </summary>
		private void Log(string message)
		{
			LoggerService.Trace(Constants.LogCategory.EntryPoint, message);
		}
	}
}
