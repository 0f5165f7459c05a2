/*
 * One notification per client state, each taking a flag named entered. StateCancelling is the only
 * call that takes no flag. Implementers receive both transitions through the same method.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop
{
    public interface IInteropSendState
    {
        void StateInitializing(bool entered);

        void StateAuthenticationRequired(bool entered);

        void StateAuthenticating(bool entered);

        void StateLoading(bool entered);

        void StateLoadingFailed(bool entered);

        void StateNotifying(bool entered);

        void StateDisconnected(bool entered);

        void StateServerSelecting(bool entered);

        void StateConnecting(bool entered);

        void StateConnected(bool entered);

        void StateDisconnecting(bool entered);

        void StateCancelling();
    }
}
