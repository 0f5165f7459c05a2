/*
 * Runs one login attempt on entry: it disconnects every VPN connection, authenticates through the
 * profile manager, then picks the next transition from the args' reason and the returned account
 * status. One helper handles a plain login and one a login repeated after the VPN refused the
 * credentials; both send an expired subscription through a billing fetch that decides between a
 * notice and the login form. Failed or cancelled server calls are logged and become false, so
 * OnEnter reaches a transition unless another exception type escapes. The cancel event only trips
 * the token both server calls share.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.StateTransitions;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.States
{
    internal class AuthenticatingState : StateMachineState<AuthenticatingStateArgs>
    {
        private readonly IMessageService _messageService;

        /// <summary>
        /// Initialize the <see cref="AuthenticatingState"/> class.
        /// </summary>
        /// <param name="managerProvider">The manager provider.</param>
        /// <param name="messageService">Message Service.</param>
        public AuthenticatingState(IManagerProvider managerProvider, IMessageService messageService)
            : base(managerProvider)
        {
            // Fails at construction, so OnEnter and the helpers can call the error display without
            // null checks.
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
            // It's safe to assume that in any case of authentication the VPN connection should be down.
            await ManagerProvider.VpnClientManager.DisconnectAllAsync();

            // The reason drives two choices: whether data-loader errors are shown to the user, and
            // which helper picks the next transition.
            var didVpnAuthenticationFail = this.Args.AuthenticatingReason == AuthenticatingReason.VPNAuthenticationFailed;
            // With VPNAuthenticationFailed the flag is false, so a failed call is only logged; the
            // call returns false on a data-loader error or cancellation.
            var didAuthenticationCallSucceed = await AuthenticateAsyncTry(this.Args.UserName, this.Args.Password, !didVpnAuthenticationFail);

            var stateTransition = didVpnAuthenticationFail
                ? await AfterVpnAuthenticationFailedTransitionGet(this.Args.UserName, this.Args.Password, didAuthenticationCallSucceed)
                : await AfterAuthenticationRequiredTransitionGet(this.Args.UserName, this.Args.Password, didAuthenticationCallSucceed);

            // A successful call that still ends in AuthenticationRequired means the status was not
            // accepted, e.g. InvalidCredentials (shown as ENG.ACC.100002), or the expired case's
            // billing fetch failed; the password is dropped and the status message shown.
            if (stateTransition is AuthenticationRequiredStateTransition && didAuthenticationCallSucceed)
            {
                ManagerProvider.UserProfileManager.PasswordClear();

                var accountStatus = ManagerProvider.UserProfileManager.UserProfileInfo!.Status;
                _messageService.AuthenticatingStateErrorShow(MessageIdGet(accountStatus));
            }
            else if(stateTransition is NotifyingStateTransition)
            {
                // A notice follows only the expired case with billing data loaded; its message id
                // travels in NotifyingStateArgs, so nothing is shown here, but the password is
                // still cleared.
                ManagerProvider.UserProfileManager.PasswordClear();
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
            // If the pending call honours the token and throws OperationCanceledException, its
            // helper returns false and OnEnter goes on to AuthenticationRequired, or Disconnected
            // on the VPN path; so this handler keeps the same state.
            CancellationTokenSource.Cancel();
            return Task.FromResult(StateMachineStateTransition.SameStateTransition);
        }

        #region Helper methods

        /// <summary>
        /// Plain login path: Success fetches billing data and goes to Loading, SubscriptionExpired
        /// defers to the expired-case helper, and any other status or a failed call leaves
        /// stateTransition null.
        /// </summary>
        private async Task<StateMachineStateTransition> AfterAuthenticationRequiredTransitionGet(string username, SecureString password, bool didAuthenticationCallSucceed)
        {
            StateMachineStateTransition? stateTransition = null;
            if (didAuthenticationCallSucceed)
            {
                var accountStatus = ManagerProvider.UserProfileManager.UserProfileInfo!.Status;
                if (accountStatus == UserAccountStatus.Success)
                {
                    // first authentication call does not have billing information
                    // fetch the billing information with a second call
                    await BillingInfoGetAsyncTry(username, password);
                    stateTransition = new LoadingStateTransition(new LoadingStateArgs());
                }
                else if (accountStatus == UserAccountStatus.SubscriptionExpired)
                {
                    stateTransition = await ExpiredCaseBillingInfoResultTransitionGet(username, password);
                }
            }

            // Null falls back to the login form with auto-login suppressed; e.g. RateLimited or a
            // cancelled call both end here.
            return stateTransition ?? new AuthenticationRequiredStateTransition(new AuthenticationRequiredStateArgs(isAutoLoginSuppressed: true));
        }

        /// <summary>
        /// Path after the VPN refused the credentials: only SubscriptionExpired, InvalidCredentials
        /// or AccountDisabled lead away from Disconnected.
        /// </summary>
        private async Task<StateMachineStateTransition> AfterVpnAuthenticationFailedTransitionGet(string username, SecureString password, bool didAuthenticationCallSucceed)
        {
            StateMachineStateTransition? stateTransition = null;
            if (didAuthenticationCallSucceed)
            {
                var accountStatus = ManagerProvider.UserProfileManager.UserProfileInfo!.Status;
                // Condition again in case the used entered invalid username and password combination.
                if (accountStatus == UserAccountStatus.SubscriptionExpired)
                {
                    stateTransition = await ExpiredCaseBillingInfoResultTransitionGet(username, password);
                }
                else if (accountStatus == UserAccountStatus.InvalidCredentials
                    || accountStatus == UserAccountStatus.AccountDisabled)
                {
                    stateTransition = new AuthenticationRequiredStateTransition(new AuthenticationRequiredStateArgs(isAutoLoginSuppressed: true));
                }
            }

            // Success, RateLimited, ServerUnknownError or a failed call end in Disconnected with
            // reason VPNAuthenticationFailed, which OnEnter passes on without clearing the
            // password or showing an error.
            return stateTransition ?? new DisconnectedStateTransition(new DisconnectedStateArgs(DisconnectReason.VPNAuthenticationFailed));
        }

        /// <summary>
        /// The expiry notice needs billing data; if the billing call fails, the code goes straight
        /// to the form with auto-login suppressed.
        /// </summary>
        private async Task<StateMachineStateTransition> ExpiredCaseBillingInfoResultTransitionGet(string username, SecureString password)
        {
            // A billing failure, including cancellation, yields the suppressed login form below
            // instead of a notice.
            var getBillingInfoResult = await BillingInfoGetAsyncTry(username, password);
            if (getBillingInfoResult)
            {
                // The status is read again after the billing call rather than carried in, then
                // mapped to its message id.
                var messageId = MessageIdGet(ManagerProvider.UserProfileManager.UserProfileInfo!.Status);
                // The notice carries the transition to take after it: the login form with
                // auto-login not suppressed, unlike every other AuthenticationRequired built in
                // this class.
                return new NotifyingStateTransition(new NotifyingStateArgs(
                    new AuthenticationRequiredStateTransition(
                        new AuthenticationRequiredStateArgs(isAutoLoginSuppressed: false)
                    )
                    , messageId: messageId));
            }

            return new AuthenticationRequiredStateTransition(new AuthenticationRequiredStateArgs(isAutoLoginSuppressed: true));
        }
       
        /// <summary>
        /// Returns true only when AuthenticateAsync completes; data-loader errors and cancellation
        /// return false, while any other exception escapes to OnEnter's caller.
        /// </summary>
        private async Task<bool> AuthenticateAsyncTry(string userName, SecureString password, bool shouldShowDataLoaderError)
        {
            var isSuccess = false;
            try
            {
                await ManagerProvider.UserProfileManager.AuthenticateAsync(userName, password, CancellationTokenSource.Token);

                // MessageIdGet runs inside the try, but its InvalidEnumArgumentException is not
                // caught here, so an unmapped status escapes too.
                MessageService.Log(MessageIdGet(ManagerProvider.UserProfileManager.UserProfileInfo!.Status));

                isSuccess = true;
            }
            catch (DataLoaderException ex)
            {
                // This one id is logged with its own entry arguments instead of the whole
                // exception.
                if(ex.MessageId == "ENG.DA.100003")
                {
                    MessageService.Log(ex.MessageId, ex.LogEntryArgsGet());
                }
                else
                {
                    MessageService.Log(ex);
                }

                // False on the VPN-rejection path, so there the failure shows only in the log and
                // in the chosen transition.
                if (shouldShowDataLoaderError)
                {
                    _messageService.AuthenticatingStateErrorShow(ex.MessageId);
                }
            }
            catch (OperationCanceledException ex)
            {
                MessageService.Log("ENG.SM.000006", "Authenticate", ex.Message);
            }

            return isSuccess;
        }

        /// <summary>
        /// Same error handling as AuthenticateAsyncTry, but it never shows an error or logs a
        /// status; callers either branch on the bool or ignore it.
        /// </summary>
        private async Task<bool> BillingInfoGetAsyncTry(string userName, SecureString password)
        {
            var isSuccess = false;
            try
            {
                await ManagerProvider.UserProfileManager.BillingInfoGetAsync(userName, password, CancellationTokenSource.Token);

                isSuccess = true;
            }
            catch (DataLoaderException ex)
            {
                if (ex.MessageId == "ENG.DA.100003")
                {
                    MessageService.Log(ex.MessageId, ex.LogEntryArgsGet());
                }
                else
                {
                    MessageService.Log(ex);
                }
            }
            catch (OperationCanceledException ex)
            {
                MessageService.Log("ENG.SM.000006", "BillingInfo", ex.Message);
            }

            return isSuccess;
        }

        /// <summary>
        /// Maps the six handled statuses to message ids; e.g. SubscriptionExpired gives
        /// ENG.ACC.100004.
        /// </summary>
        private string MessageIdGet(UserAccountStatus accountStatus)
        {
            switch (accountStatus)
            {
                case UserAccountStatus.InvalidCredentials:
                    return "ENG.ACC.100002";
                case UserAccountStatus.AccountDisabled:
                    return "ENG.ACC.100003";
                case UserAccountStatus.RateLimited:
                    return "ENG.ACC.100005";
                case UserAccountStatus.SubscriptionExpired:
                    return "ENG.ACC.100004";
                case UserAccountStatus.Success:
                    return "ENG.ACC.100000";
                case UserAccountStatus.ServerUnknownError:
                    return "ENG.ACC.100001";
            }

            // Any other enum value throws, and neither try-helper catches this exception type.
            throw new InvalidEnumArgumentException("accountStatus");
        }

        #endregion
    }
}
