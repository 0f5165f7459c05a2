using System;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// User Profile Manager
    /// </summary>
    public interface IUserProfileManager
    {
        /// <summary>
        /// Gets the last known username
        /// </summary>
        string LastKnownUserName { get; }

        /// <summary>
        /// Gets the last known password
        /// </summary>
        SecureString LastKnownPassword { get; }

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
        /// Authentication failed event
        /// </summary>
        event EventHandler<AuthenticateTimerEventArgs> AuthenticateFailed;

        /// <summary>
        /// Tries to authenticate the last known user profile
        /// </summary>
        /// <returns>true if successfull, otherwise false</returns>
        bool AuthenticationAutoGet();

        /// <summary>
        /// Verifies username and password
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task AuthenticateAsync(string userName, SecureString password, CancellationToken token);

        /// <summary>
        /// Gets account billing information
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task BillingInfoGetAsync(string userName, SecureString password, CancellationToken token);

        /// <summary>
        /// Clears the password
        /// </summary>
        void PasswordClear();

        /// <summary>
        /// Clears the username
        /// </summary>
        void UsernameClear();

        /// <summary>
        /// Clears the data
        /// </summary>
        void DataClear();

        /// <summary>
        /// Starts the authentication timer
        /// </summary>
        void AuthenticateTimerStart();

        /// <summary>
        /// Stops the authentication timer
        /// </summary>
        void AuthenticateTimerStop();
    }
}
