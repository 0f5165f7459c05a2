/*
 * Extends ILogger with four error reports, one per state: authenticating, loading failed,
 * connecting and connected. Each takes a wrapped message content.
 */
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    public interface IInteropSendMessage : ILogger
    {
        void AuthenticatingStateError(MessageContentWrapper messageContent);

        void LoadingFailedStateError(MessageContentWrapper messageContent);

        void ConnectingStateError(MessageContentWrapper messageContent);

        void ConnectedStateError(MessageContentWrapper messageContent);
    }
}
