/*
 * Lets callers read and edit the user profile through the profile manager, and request sign-in,
 * retry, cancel, exit and logout through the state machine. Data members forward to the manager on
 * each access, and the four events attach handlers directly to the manager's events. Each request
 * method does no work itself: it wraps the request in a state machine event and posts it with
 * EventHandleAsync, so the outcome depends on which state is current and nothing is returned to
 * the caller. PasswordClear is the one action method that calls the manager directly instead of
 * going through the state machine.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using System;
using System.Security;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    class UserProfileService : IUserProfileService
    {
        private readonly IUserProfileManager _userProfileManager = null;
        private readonly IStateMachine _stateMachine = null;

        public UserProfileService(IUserProfileManager userProfileManager, IStateMachine stateMachine)
        {
            if (userProfileManager == null)
            {
                throw new ArgumentNullException("userProfileManager");
            }

            if (stateMachine == null)
            {
                throw new ArgumentNullException("stateMachine");
            }

            _userProfileManager = userProfileManager;
            _stateMachine = stateMachine;
        }

        public String Username
        {
            // Reads the manager's last known user name; no name is held by this service.
            get { return _userProfileManager.LastKnownUserName; }
        }

        public Boolean IsAutoLoginEnabled
        {
            get { return _userProfileManager.IsAutoLoginEnabled; }
            set { _userProfileManager.IsAutoLoginEnabled = value; }
        }

        public UserProfileInfo UserProfileInfo
        {
            get { return _userProfileManager.UserProfileInfo; }
        }

        public BillingInfo BillingInfo
        {
            get { return _userProfileManager.BillingInfo; }
        }

        public event EventHandler UserProfileInfoChanged
        {
            add { _userProfileManager.UserProfileInfoChanged += value; }
            remove { _userProfileManager.UserProfileInfoChanged -= value; }
        }

        public event EventHandler BillingInfoChanged
        {
            add { _userProfileManager.BillingInfoChanged += value; }
            remove { _userProfileManager.BillingInfoChanged -= value; }
        }

        public event EventHandler PasswordCleared
        {
            add { _userProfileManager.PasswordCleared += value; }
            remove { _userProfileManager.PasswordCleared -= value; }
        }

        public event EventHandler UsernameCleared
        {
            add { _userProfileManager.UsernameCleared += value; }
            remove { _userProfileManager.UsernameCleared -= value; }
        }

        public void Authenticate(String userName, SecureString password)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            // Both arguments are checked here and again by the event's constructor; the request is
            // only posted, and the current state's handler for this event determines what follows.
            _stateMachine.EventHandleAsync(new AuthenticationRequestedEvent(userName, password));
        }

        public void AuthenticatingRetry()
        {
            _stateMachine.EventHandleAsync(new RetryRequestedEvent());
        }

        public void AuthenticatingCancel()
        {
            // Posts the same CancelRequestedEvent as VpnClientService.ConnectCancelAsync; which
            // operation is cancelled depends on the current state's handler.
            _stateMachine.EventHandleAsync(new CancelRequestedEvent());
        }

        public void NotifyingExit()
        {
            // NotifyingExit and NotifyingExitBannerNotDisplayed post the same event type and
            // differ only in the Boolean passed to it, true here and false below.
            _stateMachine.EventHandleAsync(new NotifyingExitRequestedEvent(true));
        }

        public void NotifyingExitBannerNotDisplayed()
        {
            _stateMachine.EventHandleAsync(new NotifyingExitRequestedEvent(false));
        }

        public void Logout()
        {
            // The reason is fixed to UserRequestedLogout, so the state handling the event can tell
            // this logout apart from ones raised with other reasons.
            _stateMachine.EventHandleAsync(new LogoutRequestedEvent(LogoutReason.UserRequestedLogout));
        }

        public void PasswordClear()
        {
            _userProfileManager.PasswordClear();
        }
    }
}
