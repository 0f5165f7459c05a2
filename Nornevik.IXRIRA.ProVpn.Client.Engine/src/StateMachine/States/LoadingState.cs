/*
 * Loading state. Entry initializes the diagnostics manager first, then the server and notification
 * managers side by side, all under the state's cancellation token. A data-loader failure or a
 * cancellation is logged and turned into a loading-failed transition that carries a message id. A
 * success leads to disconnected, or to notifying first when the billing info asks for a notice.
 */
using System;
using System.Threading.Tasks;
using Nornevik.Util.Logging;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.Ixrira.Vpn.Client.Messages;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class LoadingState : StateMachineState<LoadingStateArgs>
    {
        private readonly IUserProfileManager _userProfileManager;

        public LoadingState(IManagerProvider managerProvider) : base(managerProvider)
        {
            _userProfileManager = managerProvider.UserProfileManager;
        }

        protected override async Task<StateMachineStateTransition> OnEnter()
        {
            var isSuccess = false;
            LoadingFailedStateArgs loadingFailedArgs = null;

            try
            {
                var managerProvider = ManagerProvider;
                // Awaited alone, so the managers below start only after it has finished.
                await managerProvider.DiagnosticsManager.InitializeAsync(
                    CancellationTokenSource.Token);

                // If either task faults, awaiting WhenAll rethrows the first exception, so a
                // DataLoaderException or a cancellation from either manager reaches the catches
                // below.
                await Task.WhenAll(
                    managerProvider.ServerManager.Initialize(
                        CancellationTokenSource.Token),
                    managerProvider.NotificationManager.Initialize(
                        CancellationTokenSource.Token));

                isSuccess = true;
            }
            catch (DataLoaderException exception)
            {
                // For this one message id, only the id and its arguments are logged; for any other
                // id, the whole exception is logged.
                if (exception.MessageId == "ENG.DA.100003")
                {
                    MessageService.Log(
                        exception.MessageId,
                        exception.LogEntryArgsGet());
                }
                else
                {
                    MessageService.Log(exception);
                }

                loadingFailedArgs = new LoadingFailedStateArgs(exception.MessageId);
            }
            catch (OperationCanceledException exception)
            {
                // A cancellation is reported to the user under a fixed message id.
                MessageService.Log("ENG.SM.000006", "Loading", exception.Message);
                loadingFailedArgs = new LoadingFailedStateArgs("ENG.DA.100006");
            }

            // Example: a success whose BillingInfo.NotificationType is not None yields Notifying,
            // which then moves on to Disconnected built with the parameterless args. A success
            // without such a notice gives Disconnected with reason Undefined.
            return isSuccess
                ? _userProfileManager.BillingInfo != null &&
                 _userProfileManager.BillingInfo.NotificationType !=
                  DataAccess.Entities.BillingNotificationType.None
                    ? (StateMachineStateTransition)new NotifyingStateTransition(new NotifyingStateArgs(new DisconnectedStateTransition(new DisconnectedStateArgs())))
                    : new DisconnectedStateTransition(new DisconnectedStateArgs(DisconnectReason.Undefined))
                : new LoadingFailedStateTransition(loadingFailedArgs);
        }

        protected override void OnExit() { }

        public override Task<StateMachineStateTransition> EventHandle(CancelRequestedEvent @event)
        {
            // Only cancels the token; the running entry then ends through the
            // OperationCanceledException branch, if the managers observe the token.
            CancellationTokenSource.Cancel();
            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }
    }
}
