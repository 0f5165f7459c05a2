/*
 * Picks a server before connecting: it brings the original IP info and the server load info up to
 * date, then asks the server diagnostics manager for a server under the current selection mode. A
 * found server is stored as preferred and the state moves to Connecting; unknown country info, no
 * server, a selector or data-loader error, or cancellation all lead to Disconnected. Each failure
 * except cancellation is logged and shown with a message id. The cancel event trips the token that
 * the updates and the selection share.
 */
using System;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectors;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class ServerSelectingState : StateMachineState<ServerSelectingStateArgs>
    {
        private readonly IMessageService _messageService;

        /// <summary>
        /// Initialize the <see cref="ServerSelectingState"/> class.
        /// </summary>
        /// <param name="managerProvider">The manager provider</param>
        /// <param name="messageService">Message Service.</param>
        public ServerSelectingState(IManagerProvider managerProvider, IMessageService messageService)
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
            // Both getters are evaluated and their values discarded before any work starts;
            // ServerSelectAsync reads them again.
            _ = ManagerProvider.ServerDiagnosticsManager;
            _ = ManagerProvider.DiagnosticsManager;
            var serverManager = ManagerProvider.ServerManager;

            StateMachineStateTransition stateTransition;

            try
            {
                // Both updates run at once; awaiting WhenAll rethrows the first failure after both
                // tasks finish, so the catches below see it.
                await Task.WhenAll(
                      IpInfoOriginalUpdateIfNeededAsync(CancellationTokenSource.Token)
                    , serverManager.ServerLoadInfoUpdateIfNeededAsync(CancellationTokenSource.Token));

                // Runs only after both updates, since it reads the original IP info one of them
                // may have fetched.
                stateTransition = await ServerPreferredConfigureAsync(CancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                stateTransition = new DisconnectedStateTransition(new DisconnectedStateArgs());
            }
            catch (Exception ex) when (ex is ServerSelectorException || ex is DataLoaderException)
            {
                stateTransition = new DisconnectedStateTransition(new DisconnectedStateArgs());
                var messageId = "ENG.HMC.000001";
                MessageService.Log(messageId, ex);
                _messageService.ServerSelectingStateErrorShow(messageId);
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
            // Stays in the same state; when the pending call throws OperationCanceledException,
            // OnEnter returns Disconnected without a message.
            CancellationTokenSource.Cancel();
            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }

        #region Helper Methods

        /// <summary>
        /// Three outcomes: unknown original IP info gives ENG.HMC.000001, no server found gives
        /// ENG.HMC.000003, and a found server becomes preferred before the move to Connecting.
        /// </summary>
        private async Task<StateMachineStateTransition> ServerPreferredConfigureAsync(System.Threading.CancellationToken cancellationToken)
        {
            if (IsIpInfoOriginalKnown())
            {
                var preferredServer = await ServerSelectAsync(CancellationTokenSource.Token);
                if (preferredServer != null)
                {
                    // ConnectingState reads ServerPreferred on entry, so it must be set before
                    // this transition is returned.
                    ManagerProvider.ServerManager.ServerPreferredSet(preferredServer);

                    return new ConnectingStateTransition(new ConnectingStateArgs());
                }

                var messageId = "ENG.HMC.000003";
                MessageService.Log(messageId);
                _messageService.ServerSelectingStateErrorShow(messageId);
                return new DisconnectedStateTransition(new DisconnectedStateArgs());
            }

            // Reached when IpInfoOriginal is still null after the fetch attempt made in OnEnter.
            var msgId = "ENG.HMC.000001";
            MessageService.Log(msgId);
            _messageService.ServerSelectingStateErrorShow(msgId);
            return new DisconnectedStateTransition(new DisconnectedStateArgs());
        }

        private async Task<Server?> ServerSelectAsync(System.Threading.CancellationToken cancellationToken)
        {
            var serverManager = ManagerProvider.ServerManager;
            var serverDiagnosticsManager = ManagerProvider.ServerDiagnosticsManager;
            var diagnosticsManager = ManagerProvider.DiagnosticsManager;

            // Holds all servers, the server for the selected id and the country code of the
            // original IP info, which the caller has checked is non-null.
            var serverSelectorOptions = new ServerSelectorOptions(
                serverManager.Servers
                , serverManager.ServerGet(serverManager.ServerSelectedId)
                , diagnosticsManager.IpInfoOriginal!.CountryCode
            );

            // Only Location mode logs the selected server's name, and the ! there relies on
            // ServerGet having found the selected id.
            if (serverManager.SelectionMode == SelectionMode.Location)
            {
                MessageService.Log("ENG.HMC.000005", serverManager.SelectionMode.ToString(), diagnosticsManager.IpInfoOriginal.Country, serverSelectorOptions.ServerSelected!.Name);
            }
            else
            {
                MessageService.Log("ENG.HMC.000004", serverManager.SelectionMode.ToString(), diagnosticsManager.IpInfoOriginal.Country);
            }
            // Null means no server qualified; the caller then logs and shows ENG.HMC.000003.
            var serverPreferred = await serverDiagnosticsManager.ServerSelectAsync(serverManager.SelectionMode, serverSelectorOptions, CancellationTokenSource.Token);
            if (serverPreferred != null)
            {
                MessageService.Log("ENG.HMC.000011", serverPreferred.Id, serverPreferred.IpAddress);
            }

            return serverPreferred;
        }

        private async Task IpInfoOriginalUpdateIfNeededAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Fetched only while unknown, so later entries reuse the earlier result; the later
            // IsIpInfoOriginalKnown check covers a fetch that leaves it null.
            if (!IsIpInfoOriginalKnown())
            {
                await ManagerProvider.DiagnosticsManager.IpInfoOriginalFetchTryAsync(cancellationToken);
            }
        }

        /// <summary>
        /// The fetch decision and the configure step both rest on this one null test.
        /// </summary>
        private bool IsIpInfoOriginalKnown()
        {
            return ManagerProvider.DiagnosticsManager.IpInfoOriginal != null;
        }

        #endregion
    }
}
