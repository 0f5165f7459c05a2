/*
 * Connected state. On entry it starts the authentication timer, starts a VPN IP lookup without
 * awaiting it, and subscribes to connection-interrupted and server-changed events; OnExit stops
 * the timer and removes all three handlers. Each callback becomes a DisconnectRequestedEvent
 * raised back through the machine, and a disconnect or logout request becomes a transition to
 * disconnecting with the matching reason.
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

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class ConnectedState : StateMachineState<ConnectedStateArgs>
    {
        private readonly IMessageService _messageService;

        public ConnectedState(IManagerProvider managerProvider, IMessageService messageService) : base(managerProvider)
        {
            if (messageService == null) { throw Error.ArgumentNull(nameof(messageService)); }

            _messageService = messageService;
        }

        protected override Task<StateMachineStateTransition> OnEnter()
        {
            // The handler is attached before the timer starts, so a failure reported right away
            // still reaches it.
            ManagerProvider.UserProfileManager.AuthenticateFailed += UserProfileManager_AuthenticateFailed;
            ManagerProvider.UserProfileManager.AuthenticateTimerStart();

            // Forget discards the task, so entry does not wait for the lookup; the state's
            // cancellation token is handed to it.
            ManagerProvider.DiagnosticsManager.IpInfoVpnFetchTryAsync(CancellationTokenSource.Token).Forget();

            ManagerProvider.VpnClientManager.ConnectionInterrupted += VpnClientManager_ConnectionInterrupted;
            ManagerProvider.ServerManager.ServerSelectedChanged += ServerManager_ServerSelectedChanged;

            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }

        /// <summary>
        /// Undoes every subscription made in OnEnter; without this, the manager events would keep
        /// calling this state's handlers after it is left.
        /// </summary>
        protected override void OnExit()
        {
            ManagerProvider.UserProfileManager.AuthenticateTimerStop();
            ManagerProvider.UserProfileManager.AuthenticateFailed -= UserProfileManager_AuthenticateFailed;
            ManagerProvider.VpnClientManager.ConnectionInterrupted -= VpnClientManager_ConnectionInterrupted;
            ManagerProvider.ServerManager.ServerSelectedChanged -= ServerManager_ServerSelectedChanged;
        }

        /// <summary>
        /// Logout becomes a disconnect with reason UserRequestedLogout; DisconnectingState passes
        /// that reason on to DisconnectedState, which then routes it to authentication required.
        /// </summary>
        public override Task<StateMachineStateTransition> EventHandle(LogoutRequestedEvent @event)
        {
            return Task.FromResult((StateMachineStateTransition)new DisconnectingStateTransition(
                new DisconnectingStateArgs(
                    DisconnectReason.UserRequestedLogout)));
        }

        public override Task<StateMachineStateTransition> EventHandle(DisconnectRequestedEvent @event)
        {
            return Task.FromResult((StateMachineStateTransition)new DisconnectingStateTransition(
                new DisconnectingStateArgs(
                    @event.DisconnectReason)));
        }

        /// <summary>
        /// Choosing a new server while connected becomes a disconnect with reason
        /// ConnectToAnotherServer, which DisconnectingState follows with server selection.
        /// </summary>
        private void ServerManager_ServerSelectedChanged(object sender, EventArgs e)
        {
            OnStateMachineEventRequestedEvent(new StateMachineEventRequestedEventArgs(
                new DisconnectRequestedEvent(
                    DisconnectReason.ConnectToAnotherServer)));
        }

        /// <summary>
        /// Logs and shows the same message id, then requests a plain Disconnect, which ends in the
        /// disconnected state.
        /// </summary>
        private void VpnClientManager_ConnectionInterrupted(
            object sender,
            ConnectionInterruptedEventArgs args)
        {
            MessageService.Log("ENG.VPN.100007");
            _messageService.ConnectedStateErrorShow("ENG.VPN.100007");

            OnStateMachineEventRequestedEvent(
                new StateMachineEventRequestedEventArgs(
                    new DisconnectRequestedEvent(
                        DisconnectReason.Disconnect)));
        }

        /// <summary>
        /// Only AccountDisabled and SubscriptionExpired end the session; any other status is
        /// ignored and the connection stays up. Both of those reasons lead through disconnecting
        /// and disconnected back to authentication required.
        /// </summary>
        private void UserProfileManager_AuthenticateFailed(
            object sender,
            Managers.AuthenticateTimerEventArgs eventArgs)
        {
            if (eventArgs.UserAccountStatus == DataAccess.Entities.UserAccountStatus.AccountDisabled)
            {
                OnStateMachineEventRequestedEvent(
                    new StateMachineEventRequestedEventArgs(
                        new DisconnectRequestedEvent(DisconnectReason.AccountDisabled)));
                return;
            }

            if (eventArgs.UserAccountStatus == DataAccess.Entities.UserAccountStatus.SubscriptionExpired)
            {
                OnStateMachineEventRequestedEvent(
                    new StateMachineEventRequestedEventArgs(
                        new DisconnectRequestedEvent(DisconnectReason.SubscriptionExpired)));
            }
        }
    }
}
