using System.Security;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// User Profile service
    /// </summary>
    public interface IUserProfileService
    {
        /// <summary>
        /// Gets the last known username
        /// </summary>
        string Username { get; }
        /// <summary>
        /// Gets or sets a value indicating whether automatic login is enabled
        /// </summary>
        bool IsAutoLoginEnabled { get; set; }

        /// <summary>
        /// Gets the user profile info
        /// </summary>
        UserProfileInfo UserProfileInfo { get; }

        /// <summary>
        /// Gets the account billing information
        /// </summary>
        BillingInfo BillingInfo { get; }

        /// <summary>
        /// User's profile info changed event
        /// </summary>
        event EventHandler UserProfileInfoChanged;

        /// <summary>
        /// Account billing information changed event
        /// </summary>
        event EventHandler BillingInfoChanged;

        /// <summary>
        /// Password cleared event
        /// </summary>
        event EventHandler PasswordCleared;

        /// <summary>
        /// Username cleared event
        /// </summary>
        event EventHandler UsernameCleared;

        /// <summary>
        /// Authenticates the username and password
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        void Authenticate(string userName, SecureString password);

        /// <summary>
        /// Retries to authenticate
        /// </summary>
        void AuthenticatingRetry();
        /// <summary>
        /// Cancels the authentication
        /// </summary>
        void AuthenticatingCancel();
        /// <summary>
        /// Notifies that the exit button is pressed
        /// </summary>
        void NotifyingExit();
        /// <summary>
        /// Notifies that the exit banner is closed
        /// </summary>
        void NotifyingExitBannerNotDisplayed();
        /// <summary>
        /// User wants to logout
        /// </summary>
        void Logout();

        /// <summary>
        /// Clears the password
        /// </summary>
        void PasswordClear();
    }
}//end of namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
