/*
 * Instance wrapper over the static NativeSendMessage calls, so the message service and loggers can
 * send through the IInteropSendMessage and ILogger interfaces. Each of the four state-error
 * methods forwards its wrapper unchanged.
 */
using Nornevik.IXRIRA.ProVpn.Client.Midlayer;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.IXRIRA.ProVpn.Client.Util;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
	public class InteropSendMessage : IInteropSendMessage, ILogger
	{
		public void AuthenticatingStateError(MessageContentWrapper messageContent)
		{
			NativeSendMessage.AuthenticatingStateError(messageContent);
		}

		public void LoadingFailedStateError(MessageContentWrapper messageContent)
		{
			NativeSendMessage.LoadingFailedStateError(messageContent);
		}

		public void ConnectingStateError(MessageContentWrapper messageContent)
		{
			NativeSendMessage.ConnectingStateError(messageContent);
		}

		public void ConnectedStateError(MessageContentWrapper messageContent)
		{
			NativeSendMessage.ConnectedStateError(messageContent);
		}

	    /// <summary>
	    /// Passes all four values on; messageId is null when the caller omits it.
	    /// </summary>
	    public void Log(Severity severity, string category, string message, string messageId = null)
	    {
			NativeSendMessage.Log(severity, category, message, messageId);
		}

	    public void DiagnosticsLog(Severity severity, string category, string message, string messageId = null)
	    {
			NativeSendMessage.DiagnosticsLog(category, message, messageId);
		}
    }
}
