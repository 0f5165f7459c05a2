/*
 * Makes one connect attempt to the preferred server with the selected VPN client and maps the
 * outcome to a transition: success leads to Connected, a VPN authentication failure or other VPN
 * client error to Disconnecting with a reason, and cancellation straight to Disconnected. Errors
 * are logged and shown to the user; cancellation is only logged. The cancel event trips the token
 * passed to ConnectAsync and keeps the state, so OnEnter's catches pick the next one.
 */
using System;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class ConnectingState : StateMachineState<ConnectingStateArgs>
    {
        /// <summary>
        /// Trace category for the lines written just before and after ConnectAsync.
        /// </summary>
        private const string VpnCategory = "ENG.VPN";
        /// <summary>
        /// Used for the on-screen error; the MessageService.Log calls only write the log.
        /// </summary>
        private readonly IMessageService _messageService;

        /// <summary>
        /// Initialize the <see cref="ConnectingState"/> class.
        /// </summary>
        /// <param name="managerProvider">The manager provider</param>
        /// <param name="messageService">Message Service.</param>
        public ConnectingState(IManagerProvider managerProvider, IMessageService messageService)
            : base(managerProvider)
        {
            if (messageService == null)
            {
                throw Error.ArgumentNull("messageService");
            }

            _messageService = messageService;
        }

        /// <summary>
        /// Called when [enter].
        /// </summary>
        protected override async Task<StateMachineStateTransition> OnEnter()
        {
            StateMachineStateTransition stateTransition;

            var vpnClientManager = ManagerProvider.VpnClientManager;
            var serverManager = ManagerProvider.ServerManager;

            // ServerSelectingState sets this just before moving here, which the ! on server below
            // relies on.
            var server = serverManager.ServerPreferred;
            // Looked up outside the try, so a failure here escapes OnEnter rather than becoming a
            // transition.
            var vpnClientDisplayName = vpnClientManager.VpnClientFactories[vpnClientManager.VpnClientSelectedId].DisplayName;

            try
            {
                LoggerService.Trace(VpnCategory, string.Format("Will call Connect {0}", vpnClientDisplayName));
                await vpnClientManager.ConnectAsync(server!, CancellationTokenSource.Token);
                MessageService.Log("ENG.VPN.100010", vpnClientDisplayName, server!.Id, server.IpAddress);
                LoggerService.Trace(VpnCategory, string.Format("Did call Connect {0}", vpnClientDisplayName));

                stateTransition = new ConnectedStateTransition(new ConnectedStateArgs());
            }
            catch (Exception ex) when (ex.IsTypeOfOrContains<VpnClientAuthenticationFailedException>())
            {
                var authFailedException = ex.CastOrInnerGet<VpnClientAuthenticationFailedException>();

                MessageService.Log(authFailedException);
                _messageService.ConnectingStateErrorShow(authFailedException.MessageId);

                stateTransition = new DisconnectingStateTransition(new DisconnectingStateArgs(DisconnectReason.VPNAuthenticationFailed));
            }
            catch (Exception ex) when (ex.IsTypeOfOrContains<VpnClientException>())
            {
                // IsRecoverable chooses between the two disconnect reasons.
                var vpnClientException = ex.CastOrInnerGet<VpnClientException>();
                
                MessageService.Log(vpnClientException);
                _messageService.ConnectingStateErrorShow(vpnClientException.MessageId);

                stateTransition = new DisconnectingStateTransition(new DisconnectingStateArgs(vpnClientException.IsRecoverable ? DisconnectReason.ConnectingFailed_Recoverable : DisconnectReason.ConnectingFailed_Nonrecoverable));
            }
            catch (OperationCanceledException)
            {
                MessageService.Log("ENG.VPN.100009");

                stateTransition = new DisconnectedStateTransition(new DisconnectedStateArgs());
            }

            return stateTransition;
        }

        /// <summary>
        /// Called when [exit].
        /// </summary>
        protected override void OnExit()
        {
            // empty
        }


        /// <summary>
        /// Events the handle cancel requested.
        /// </summary>
        /// <param name="event">The @event.</param>
        public override Task<StateMachineStateTransition> EventHandle(CancelRequestedEvent @event)
        {
            // Logs the request before cancelling; if ConnectAsync then throws
            // OperationCanceledException, OnEnter returns Disconnected.
            MessageService.Log("ENG.VPN.100008");

            CancellationTokenSource.Cancel();

            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }
    }
}
