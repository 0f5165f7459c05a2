/*
 * Idle state after a disconnect or after loading. For a logout, a disabled account or an expired
 * subscription, entry clears the credentials and moves on to authentication required. Otherwise it
 * starts the authentication timer, may refresh the original IP info, subscribes to network status
 * changes, and waits. A connect request goes straight to connecting when no selection mode is set
 * and to server selection otherwise, while an authentication failure during the wait is turned
 * into a logout request.
 */
using System.Threading.Tasks;
using Nornevik.Util;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class DisconnectedState : StateMachineState<DisconnectedStateArgs>
    {
        public DisconnectedState(IManagerProvider managerProvider) : base(managerProvider) { }

        protected override Task<StateMachineStateTransition> OnEnter()
        {
            StateMachineStateTransition stateMachineStateTransition;

            // These three reasons end the session, so the state is left at once and nothing in the
            // else branch is set up.
            if (Args.DisconnectReason == DisconnectReason.UserRequestedLogout ||
                Args.DisconnectReason == DisconnectReason.AccountDisabled ||
                Args.DisconnectReason == DisconnectReason.SubscriptionExpired)
            {
                stateMachineStateTransition = AuthenticationRequiredStateTransitionInitiate();
            }
            else
            {
                ManagerProvider.UserProfileManager.AuthenticateFailed += UserProfileManager_AuthenticateFailed;
                ManagerProvider.UserProfileManager.AuthenticateTimerStart();

                // Undefined is the reason LoadingState passes after a successful load, and in that
                // case the original IP lookup is skipped.
                if (Args.DisconnectReason != DisconnectReason.Undefined)
                {
                    ManagerProvider.DiagnosticsManager.IpInfoOriginalFetchTryAsync(CancellationTokenSource.Token).Forget();
                }

                ManagerProvider.DiagnosticsManager.NetworkStatusChangedEventSubscribe();

                stateMachineStateTransition = StateMachineStateTransition.SameStateTransition;
            }

            return Task.FromResult(stateMachineStateTransition);
        }

        /// <summary>
        /// Stops the timer and unsubscribes without checking which branch OnEnter took.
        /// </summary>
        protected override void OnExit()
        {
            ManagerProvider.UserProfileManager.AuthenticateTimerStop();
            ManagerProvider.UserProfileManager.AuthenticateFailed -= UserProfileManager_AuthenticateFailed;

            ManagerProvider.DiagnosticsManager.NetworkStatusChangedEventUnsubscribe();
        }

        public override Task<StateMachineStateTransition> EventHandle(LogoutRequestedEvent @event)
        {
            return Task.FromResult(AuthenticationRequiredStateTransitionInitiate());
        }

        public override Task<StateMachineStateTransition> EventHandle(ConnectRequestedEvent @event)
        {
            // The mode is stored on the server manager before the transition is returned, so the
            // next state can read it there.
            ManagerProvider.ServerManager.SelectionMode = @event.SelectionMode;

            StateMachineStateTransition stateMachineStateTransition;

            // Example: SelectionMode.None goes directly to ConnectingState, and any other mode
            // passes through ServerSelectingState first.
            if (@event.SelectionMode == SelectionMode.None)
            {
                stateMachineStateTransition = new ConnectingStateTransition(new ConnectingStateArgs());
            }
            else
            {
                stateMachineStateTransition = new ServerSelectingStateTransition(new ServerSelectingStateArgs());
            }

            return Task.FromResult(stateMachineStateTransition);
        }

        /// <summary>
        /// The password is always cleared, but the user name is kept only when auto-login is
        /// enabled; auto-login is not suppressed in the args passed on.
        /// </summary>
        private StateMachineStateTransition AuthenticationRequiredStateTransitionInitiate()
        {
            if (!ManagerProvider.UserProfileManager.IsAutoLoginEnabled)
            {
                ManagerProvider.UserProfileManager.UsernameClear();
            }

            ManagerProvider.UserProfileManager.PasswordClear();

            return new AuthenticationRequiredStateTransition(
                new AuthenticationRequiredStateArgs(false));
        }

        /// <summary>
        /// Unlike ConnectedState, this state turns a failure into a logout request, which the
        /// logout EventHandle in this class handles; any other status is ignored.
        /// </summary>
        private void UserProfileManager_AuthenticateFailed(
            object sender,
            Managers.AuthenticateTimerEventArgs eventArgs)
        {
            if (eventArgs.UserAccountStatus == DataAccess.Entities.UserAccountStatus.AccountDisabled)
            {
                OnStateMachineEventRequestedEvent(
                    new StateMachineEventRequestedEventArgs(
                        new LogoutRequestedEvent(LogoutReason.AuthenticationFailed_AccountDisabled)));
                return;
            }

            if (eventArgs.UserAccountStatus == DataAccess.Entities.UserAccountStatus.SubscriptionExpired)
            {
                OnStateMachineEventRequestedEvent(
                    new StateMachineEventRequestedEventArgs(
                        new LogoutRequestedEvent(LogoutReason.AuthenticationFailed_SubscriptionExpired)));
            }
        }
    }
}
