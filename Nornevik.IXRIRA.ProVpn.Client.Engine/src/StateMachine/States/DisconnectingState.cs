/*
 * Disconnecting state. Entry awaits the VPN client manager's disconnect, logs it, clears the VPN
 * IP info, then picks the next state from the disconnect reason. Reconnect leads to connecting,
 * ConnectToAnotherServer to server selection, and VPNAuthenticationFailed to authenticating with
 * the last known credentials; every other reason leads to disconnected with the same reason.
 */
using System;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class DisconnectingState : StateMachineState<DisconnectingStateArgs>
    {
        private const string VpnCategory = "ENG.VPN";

        public DisconnectingState(IManagerProvider managerProvider) : base(managerProvider) { }

        protected override async Task<StateMachineStateTransition> OnEnter()
        {
            StateMachineStateTransition stateMachineStateTransition;
            // Read once before the call, so the same name appears in both the before and the after
            // log lines.
            string vpnClientDisplayName = VpnClientDisplayNameGet();

            LoggerService.Trace(VpnCategory, $"Will call Disconnect {vpnClientDisplayName}");
            try
            {
                // A VpnClientException, whether bare or as the inner exception of an
                // AggregateException, is logged with its own message id and arguments and then
                // rethrown. Other exceptions pass through without being logged here. In either
                // case, everything after this call is skipped.
                await ManagerProvider.VpnClientManager.DisconnectAsync();
            }
            catch (Exception exception)
                when (exception is AggregateException &&
                    exception.InnerException is VpnClientException ||
                    exception is VpnClientException)
            {
                // The filter guarantees that one of the two casts succeeds, so vpnClientException
                // is not null here.
                var vpnClientException =
                   exception as VpnClientException ??
                   (VpnClientException)exception.InnerException;

                MessageService.Log(
                    vpnClientException.MessageId,
                    vpnClientException.LogEntryArgsGet());

                throw;
            }

            MessageService.Log("ENG.VPN.100011", vpnClientDisplayName);
            LoggerService.Trace(VpnCategory, $"Did call Disconnect {vpnClientDisplayName}");

            // Reached only after a successful disconnect, because a throw above skips it.
            ManagerProvider.DiagnosticsManager.IpInfoVpnClear();

            if (Args.DisconnectReason == DisconnectReason.Reconnect)
            {
                stateMachineStateTransition = new ConnectingStateTransition(new ConnectingStateArgs());
            }
            else if (Args.DisconnectReason == DisconnectReason.ConnectToAnotherServer)
            {
                stateMachineStateTransition = new ServerSelectingStateTransition(new ServerSelectingStateArgs());
            }
            else if (Args.DisconnectReason == DisconnectReason.VPNAuthenticationFailed)
            {
                stateMachineStateTransition = new AuthenticatingStateTransition(
                    new AuthenticatingStateArgs(
                        ManagerProvider.UserProfileManager.LastKnownUserName,
                        ManagerProvider.UserProfileManager.LastKnownPassword,
                        AuthenticatingReason.VPNAuthenticationFailed));
            }
            else
            {
                stateMachineStateTransition = new DisconnectedStateTransition(new DisconnectedStateArgs(Args.DisconnectReason));
            }

            return stateMachineStateTransition;
        }

        protected override void OnExit() { }

        private string VpnClientDisplayNameGet()
        {
            var vpnClientManager = ManagerProvider.VpnClientManager;
            // Looks up the selected client's factory by id to get its display name.
            return vpnClientManager.VpnClientFactories[vpnClientManager.VpnClientSelectedId].DisplayName;
        }
    }
}
