/*
 * Tracks whether the client is connected by setting a flag when the connected-state notifier
 * raises Entered and clearing it on Exited. The notifier provider is wrapped in Lazy and first
 * read in Initialize. IsConnected therefore stays false until Initialize has subscribed both
 * handlers and an Entered event has arrived.
 */
using System;
using Nornevik.Util;
using Nornevik.Util.ExceptionHandling;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    internal class ConnectionStatusProvider : IConnectionStatusProvider
    {
        public bool IsConnected => _isConnected;

        private bool _isConnected;
        private readonly Lazy<IStateTransitionNotifierProvider> _stateTransitionNotifierProvider;

        /// <summary>
        /// Only the Lazy wrapper is null-checked here. Its Value is not resolved until Initialize
        /// runs.
        /// </summary>
        public ConnectionStatusProvider(Lazy<IStateTransitionNotifierProvider> stateTransitionNotifierProvider)
        {
            if (stateTransitionNotifierProvider == null) { throw Error.ArgumentNull(nameof(stateTransitionNotifierProvider)); }
            _stateTransitionNotifierProvider = stateTransitionNotifierProvider;
        }

        /// <summary>
        /// Each call adds both handlers again. A second call makes every transition run each
        /// handler twice, which still leaves the flag at the same value.
        /// </summary>
        public void Initialize()
        {
            _stateTransitionNotifierProvider.Value.StateConnectedNotifier.Entered += StateConnectedNotifier_Entered;
            _stateTransitionNotifierProvider.Value.StateConnectedNotifier.Exited += StateConnectedNotifier_Exited;
        }

        private void StateConnectedNotifier_Entered(object sender, EventArgs e)
        {
            // Any exception is passed to ExceptionService.Handle instead of propagating back into
            // the code that raised the event.
            try
            {
                _isConnected = true;
            }
            catch (Exception ex)
            {
                ExceptionService.Handle(ex);
            }
        }

        private void StateConnectedNotifier_Exited(object sender, EventArgs e)
        {
            try
            {
                _isConnected = false;
            }
            catch (Exception ex)
            {
                ExceptionService.Handle(ex);
            }
        }
    }
}
