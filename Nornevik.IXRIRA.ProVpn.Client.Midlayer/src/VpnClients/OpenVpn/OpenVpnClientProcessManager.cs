/*
 * Tracks one OpenVPN connection as a state machine over Disconnected, Connecting, Cancelling,
 * Connected and Disconnecting. Each Initiate method checks the current state, moves to the next
 * one and asks the native side through IInteropSendVpn to connect or disconnect. Condition reports
 * arrive through ReportClientCondition. It logs the reason text line by line and routes the
 * condition to the handler for the current state. The handlers change the state and raise
 * ConnectingCompleted, ConnectionInterrupted or DisconnectingCompleted. Parameters from the latest
 * connect stay stored for the Username and Password properties.
 */
using System;
using System.Collections.Generic;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn
{
    internal class OpenVpnClientProcessManager : IVpnClientProcessManager, IVpnClientProcessInterop
    {
        /// <summary>
        /// Sole outgoing channel to the native VPN side; assigned only in the constructor.
        /// </summary>
        private IInteropSendVpn _interopSendVpn;
        /// <summary>
        /// Parameters from the latest InitiateConnect; null until the first connect, so Username
        /// and Password cannot be read before one.
        /// </summary>
        private Dictionary<string, object> _parameters;
        /// <summary>
        /// Current state; every condition report is routed by it, and InitiateConnect requires it
        /// to be Disconnected.
        /// </summary>
        private VpnState _vpnState;
        /// <summary>
        /// Set once a ConnectionInitiated condition arrives during a connect attempt; it picks the
        /// error code when the process drops while still connecting.
        /// </summary>
        private bool _hasInitiatedPeerConnection;

        public OpenVpnClientProcessManager(IInteropSendVpn interopSendVpn)
        {
            if (interopSendVpn == null)
            {
                throw new ArgumentNullException("interopSendVpn");
            }

            _interopSendVpn = interopSendVpn;
        }

        #region Static Methods

        /// <summary>
        /// Writes at debug level under the OpenVPN log category.
        /// </summary>
        private static void LogInterClientCommsInfo(string message)
        {
            LoggerService.Debug(OpenVpnLogs.Category, message);
        }

        #endregion

        public event EventHandler<VpnLogEventArgs> VpnLog;

        public event EventHandler<ConnectingCompletedEventArgs> ConnectingCompleted;

        public event EventHandler<DisconnectingCompletedEventArgs> DisconnectingCompleted;

        public event EventHandler<ConnectionInterruptedEventArgs> ConnectionInterrupted;

        public string Username
        {
            get
            {
                // Throws KeyNotFoundException when the stored parameters lack this key, and
                // InvalidCastException when the value is not a string.
                return (string)_parameters[Parameters.Username];
            }
        }

        public string Password
        {
            get
            {
                return (string)_parameters[Parameters.Password];
            }
        }

        #region OpenVpnClientComms Service Implementation

        public void ReportClientCondition(VpnClientCondition condition, string reason)
        {
            // The work runs through EntryPoint.MidlayerTaskFactory, and Wait blocks the caller
            // until it finishes, so an exception thrown by a handler reaches the caller wrapped in
            // AggregateException.
            EntryPoint.MidlayerTaskFactory.StartNew(() =>
            {
                if (reason != null)
                {
                    // Trimming first removes trailing whitespace, so no empty last line is logged;
                    // "a\nb\n" raises two VpnLog events, "a" and "b".
                    reason = reason.TrimEnd();
                    foreach (var item in reason.Split('\n'))
                    {
                        if (VpnLog != null)
                        {
                            VpnLog(this, new VpnLogEventArgs(item));
                        }
                    }
                }

                // States without a case here, Disconnected among them, ignore every report, and
                // each handler ignores conditions it does not list.
                switch (_vpnState)
                {
                    case VpnState.Connecting:
                        HandleConnectingCondition(condition);
                        break;
                    case VpnState.Cancelling:
                        HandleCancellingCondition(condition);
                        break;
                    case VpnState.Connected:
                        HandleConnectedCondition(condition);
                        break;
                    case VpnState.Disconnecting:
                        HandleDisconnectingCondition(condition);
                        break;
                }
            }).Wait();
        }

        #endregion

        public void InitiateConnect(IVpnEndPoint vpnEndpoint, Dictionary<string, object> parameters)
        {
            if (vpnEndpoint == null)
            {
                throw new ArgumentNullException("vpnEndpoint");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            // Connecting from Connecting, Cancelling, Connected or Disconnecting is rejected.
            if (_vpnState != VpnState.Disconnected)
            {
                throw new InvalidOperationException("Attempt to connect a non-disconnected OpenVPN process.");
            }

            _vpnState = VpnState.Connecting;
            // Reset for each attempt, so a drop is classified only by this attempt's conditions.
            _hasInitiatedPeerConnection = false;
            // Stored before Connect is sent, so Username and Password can be read while
            // connecting.
            _parameters = parameters;

            LogInterClientCommsInfo("OpenVpnClientProcessManager => Native::Connect.");
            // Protocol and Configuration must be strings stored under their keys; the manager
            // passes itself as the client object.
            _interopSendVpn.Connect(this, vpnEndpoint, (string)parameters[Parameters.Protocol], (string)parameters[Parameters.Configuration]);
        }

        public void InitiateConnectCancel()
        {
            // Cancelling is allowed only while a connect is in progress.
            if (_vpnState != VpnState.Connecting)
            {
                throw new InvalidOperationException("Attempt to cancel a non-connecting OpenVPN process.");
            }

            // The state changes before Disconnect is sent, so any report that arrives meanwhile
            // goes to the cancelling handler.
            _vpnState = VpnState.Cancelling;
            LogInterClientCommsInfo("OpenVpnClientProcessManager => Native::Disconnect; Cancelling.");
            _interopSendVpn.Disconnect();
        }

        public void InitiateDisconnect()
        {
            // Any other state, Connecting and Cancelling included, moves to Disconnecting and then
            // waits for a Disconnected report.
            if (_vpnState != VpnState.Disconnected)
            {
                _vpnState = VpnState.Disconnecting;
                LogInterClientCommsInfo("OpenVpnClientProcessManager => Native::Disconnect; Disconnecting.");
                _interopSendVpn.Disconnect();
                return;
            }

            LogInterClientCommsInfo("Attempt to disconnect a disconnected OpenVPN process.");
            // When already disconnected, completion is raised at once on the caller's thread with
            // no native call.
            if (DisconnectingCompleted != null)
            {
                DisconnectingCompleted(this, new DisconnectingCompletedEventArgs(true));
            }
        }

        #region Internal Methods

        private void HandleConnectingCondition(VpnClientCondition condition)
        {
            switch (condition)
            {
                case VpnClientCondition.ConnectionFailed:
                    // ConnectionFailed, AuthFailed and ConfigurationError report an error but
                    // leave the state at Connecting, so later reports still reach this handler;
                    // only Disconnected and Connected change the state.
                    if (ConnectingCompleted != null)
                    {
                        ConnectingCompleted(this, new ConnectingCompletedEventArgs(MessageIds.ConnectionFailed));
                    }
                    break;
                case VpnClientCondition.Disconnected:
                    _vpnState = VpnState.Disconnected;
                    if (ConnectingCompleted != null)
                    {
                        // PostAuthError means a peer connection was started before the drop;
                        // PrematureTermination means the drop came before any peer connection.
                        ConnectingCompleted(this, new ConnectingCompletedEventArgs(_hasInitiatedPeerConnection ? MessageIds.PostAuthError : MessageIds.PrematureTermination));
                    }
                    break;
                case VpnClientCondition.Connected:
                    // Success: ConnectingCompleted is raised with no error id.
                    _vpnState = VpnState.Connected;
                    if (ConnectingCompleted != null)
                    {
                        ConnectingCompleted(this, new ConnectingCompletedEventArgs());
                    }
                    break;
                case VpnClientCondition.ConnectionInitiated:
                    _hasInitiatedPeerConnection = true;
                    break;
                case VpnClientCondition.AuthFailed:
                    if (ConnectingCompleted != null)
                    {
                        ConnectingCompleted(this, new ConnectingCompletedEventArgs(MessageIds.AuthFailed));
                    }
                    break;
                case VpnClientCondition.ConfigurationError:
                    if (ConnectingCompleted != null)
                    {
                        ConnectingCompleted(this, new ConnectingCompletedEventArgs(MessageIds.ConfigurationError));
                    }
                    break;
                // A timeout while connecting is ignored and waits for a later condition.
                case VpnClientCondition.Timeout:
                    break;
            }
        }

        private void HandleCancellingCondition(VpnClientCondition condition)
        {
            switch (condition)
            {
                // While cancelling, a failure or timeout sends Disconnect again; only a
                // Disconnected report ends the cancel, with ConnectingCompleted(true).
                case VpnClientCondition.ConnectionFailed:
                case VpnClientCondition.Timeout:
                    LogInterClientCommsInfo("OpenVpnClientProcessManager => Native::Disconnect; Cancelling. (Retry)");
                    _interopSendVpn.Disconnect();
                    break;
                case VpnClientCondition.Disconnected:
                    _vpnState = VpnState.Disconnected;
                    if (ConnectingCompleted != null)
                    {
                        ConnectingCompleted(this, new ConnectingCompletedEventArgs(true));
                    }
                    break;
            }
        }

        private void HandleConnectedCondition(VpnClientCondition condition)
        {
            switch (condition)
            {
                // A drop after connecting returns to Disconnected and reports an interruption.
                case VpnClientCondition.Disconnected:
                    _vpnState = VpnState.Disconnected;
                    if (ConnectionInterrupted != null)
                    {
                        ConnectionInterrupted(this, new ConnectionInterruptedEventArgs(false));
                    }
                    break;
                // These raise the same interruption but keep the state Connected, so a later
                // Disconnected report still comes here.
                case VpnClientCondition.Disconnecting:
                case VpnClientCondition.ConnectionFailed:
                case VpnClientCondition.Timeout:
                    if (ConnectionInterrupted != null)
                    {
                        ConnectionInterrupted(this, new ConnectionInterruptedEventArgs(false));
                    }
                    break;
            }
        }

        private void HandleDisconnectingCondition(VpnClientCondition condition)
        {
            switch (condition)
            {
                // As in cancelling, a failure or timeout while disconnecting sends Disconnect
                // again.
                case VpnClientCondition.ConnectionFailed:
                case VpnClientCondition.Timeout:
                    LogInterClientCommsInfo("OpenVpnClientProcessManager => Native::Disconnect; Disconnecting.");
                    _interopSendVpn.Disconnect();
                    break;
                case VpnClientCondition.Disconnected:
                    // Only a Disconnected report completes the disconnect and returns to the
                    // Disconnected state.
                    _vpnState = VpnState.Disconnected;
                    if (DisconnectingCompleted != null)
                    {
                        DisconnectingCompleted(this, new DisconnectingCompletedEventArgs(true));
                    }
                    break;
            }
        }
        #endregion
    }
}
