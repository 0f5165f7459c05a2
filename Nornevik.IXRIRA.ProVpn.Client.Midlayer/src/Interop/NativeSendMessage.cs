/*
 * Declares the native calls that carry user-facing error content for four specific states and
 * forward log lines to the host. The error calls take a MessageContentWrapper, while the log calls
 * take plain strings plus a message id.
 */
using System.Runtime.CompilerServices;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    static class NativeSendMessage
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void AuthenticatingStateError(MessageContentWrapper messageContent);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void LoadingFailedStateError(MessageContentWrapper messageContent);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void ConnectingStateError(MessageContentWrapper messageContent);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void ConnectedStateError(MessageContentWrapper messageContent);
        /// <summary>
        /// Severity comes from the shared logging library, so log levels match those used elsewhere
        /// in managed code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void Log(Severity severity, string category, string message, string messageId);
        /// <summary>
        /// Unlike Log, this call takes no severity.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public static extern void DiagnosticsLog(string category, string message, string messageId);
    }
}
