using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    /// <summary>
    /// Helper to monitor Engine events and call Native FFI accordingly for up-to-date state monitoring.
    /// </summary>
    /// <remarks>
    /// This helper is here for performance reasons because the lazy nature of .net's evaluation.
    /// Evaluating the engine or midlayer state quickly, and synchronously would be far too slow as the state can only be
    /// deferred for evaluation typically after the event was already triggered.
    /// </remarks>
    public class TransitionEventsManager
    {
        private readonly IVpnClientEngine _vpnClientEngine;
        private readonly IInteropSendState _nativeStateSend;
        
        public TransitionEventsManager(IVpnClientEngine vpnClientEngine, IInteropSendState nativeStateSend)
        {
            if (vpnClientEngine == null)
                throw new ArgumentNullException("vpnClientEngine");
            if (nativeStateSend == null)
                throw new ArgumentNullException("nativeStateSend");

            _vpnClientEngine = vpnClientEngine;
            _nativeStateSend = nativeStateSend;
            // Native forwarding is subscribed before the flag handlers, so each native state call
            // runs before the matching local flag changes.
            SubscribeTransitionsToNativeSend();
            SubscribeTransitionsToStateFlags();
        }

        public bool IsServerSelectingState { get; private set; }

        public bool IsConnectingState { get; private set; }

        public bool IsConnectedState { get; private set; }

        /// <summary>
        /// Transit the UI into a pseudo-cancelling state.
        /// Called specifically after the engine signifies to cancel connection but before actual cancellation completes.
        /// </summary>
        public void TransitToPseudoCancellingState()
        {
            // This only informs the native side; no local flag tracks cancelling, and the next
            // real engine transition replaces it.
            _nativeStateSend.StateCancelling();
        }

        /// <summary>
        /// Native (and by extension Xaml's) stateflags are sufficient to enter all states except <see cref="IInteropSendState.StateCancelling"/>,
        /// which has to be entered manually on top of what's established in
        /// <see cref="SubscribeTransitionsToNativeSend"/>.
        /// </summary>
        private void SubscribeTransitionsToNativeSend()
        {
            var transitions = _vpnClientEngine.StateTransitionNotifierProvider;

            // Each state sends true on entry and false on exit, so the interface can hold several
            // flags and must see exit before entry of the next state for the flags to stay
            // exclusive.
            transitions.StateInitializingNotifier.Entered += (sender, e) => _nativeStateSend.StateInitializing(true);
            transitions.StateInitializingNotifier.Exited += (sender, e) => _nativeStateSend.StateInitializing(false);

            transitions.StateAuthenticationRequiredNotifier.Entered += (sender, e) => _nativeStateSend.StateAuthenticationRequired(true);
            transitions.StateAuthenticationRequiredNotifier.Exited += (sender, e) => _nativeStateSend.StateAuthenticationRequired(false);

            transitions.StateAuthenticatingNotifier.Entered += (sender, e) => _nativeStateSend.StateAuthenticating(true);
            transitions.StateAuthenticatingNotifier.Exited += (sender, e) => _nativeStateSend.StateAuthenticating(false);

            transitions.StateLoadingNotifier.Entered += (sender, e) => _nativeStateSend.StateLoading(true);
            transitions.StateLoadingNotifier.Exited += (sender, e) => _nativeStateSend.StateLoading(false);

            transitions.StateLoadingFailedNotifier.Entered += (sender, e) => _nativeStateSend.StateLoadingFailed(true);
            transitions.StateLoadingFailedNotifier.Exited += (sender, e) => _nativeStateSend.StateLoadingFailed(false);

            transitions.StateNotifyingNotifier.Entered += (sender, e) => _nativeStateSend.StateNotifying(true);
            transitions.StateNotifyingNotifier.Exited += (sender, e) => _nativeStateSend.StateNotifying(false);

            transitions.StateDisconnectedNotifier.Entered += (sender, e) => { _nativeStateSend.StateDisconnected(true); };
            transitions.StateDisconnectedNotifier.Exited += (sender, e) => { _nativeStateSend.StateDisconnected(false); };

            transitions.StateServerSelectingNotifier.Entered += (sender, e) => { _nativeStateSend.StateServerSelecting(true); };
            transitions.StateServerSelectingNotifier.Exited += (sender, e) => { _nativeStateSend.StateServerSelecting(false); };

            transitions.StateConnectingNotifier.Entered += (sender, e) => { _nativeStateSend.StateConnecting(true); };
            transitions.StateConnectingNotifier.Exited += (sender, e) => { _nativeStateSend.StateConnecting(false); };

            transitions.StateConnectedNotifier.Entered += (sender, e) => { _nativeStateSend.StateConnected(true); };
            transitions.StateConnectedNotifier.Exited += (sender, e) => { _nativeStateSend.StateConnected(false); };

            transitions.StateDisconnectingNotifier.Entered += (sender, e) => { _nativeStateSend.StateDisconnecting(true); };
            transitions.StateDisconnectingNotifier.Exited += (sender, e) => { _nativeStateSend.StateDisconnecting(false); };
        }

        /// <summary>
        /// Keeps the server selecting, connecting and connected state flags up to date.
        /// </summary>
        private void SubscribeTransitionsToStateFlags()
        {
            var transitions = _vpnClientEngine.StateTransitionNotifierProvider;

            // Only these three states are tracked locally because they are the ones VpnDisconnect
            // can act on.
            transitions.StateServerSelectingNotifier.Entered += (sender, e) => { IsServerSelectingState = true; };
            transitions.StateServerSelectingNotifier.Exited += (sender, e) => { IsServerSelectingState = false; };

            transitions.StateConnectingNotifier.Entered += (sender, e) => { IsConnectingState = true; };
            transitions.StateConnectingNotifier.Exited += (sender, e) => { IsConnectingState = false; };

            transitions.StateConnectedNotifier.Entered += (sender, e) => { IsConnectedState = true; };
            transitions.StateConnectedNotifier.Exited += (sender, e) => { IsConnectedState = false; };
        }
    }
}
