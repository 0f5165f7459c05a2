/*
 * Shows an error, identified by a message id, for one of six state-machine states; each method
 * names the state it serves.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IMessageService
    {
        void AuthenticatingStateErrorShow(string messageId);

        void LoadingFailedStateErrorShow(string messageId);

        void NotifyingStateErrorShow(string messageId);

        void ServerSelectingStateErrorShow(string messageId);
        void ConnectingStateErrorShow(string messageId);
        void ConnectedStateErrorShow(string messageId);
    }
}
