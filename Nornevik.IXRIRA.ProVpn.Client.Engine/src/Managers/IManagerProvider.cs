using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Manager provider interface
    /// </summary>
    internal interface IManagerProvider
    {
        /// <summary>
        /// Gets the user profile manager
        /// </summary>
        IUserProfileManager UserProfileManager { get; }

        /// <summary>
        /// Gets the vpn client manager
        /// </summary>
        IVpnClientManager VpnClientManager { get; }

        /// <summary>
        /// Gets the diagnostics manager
        /// </summary>
        IDiagnosticsManager DiagnosticsManager { get; }

        /// <summary>
        /// Gets the speed test manager
        /// </summary>
        ISpeedTestManager SpeedTestManager { get; }

        /// <summary>
        /// Gets the server manager
        /// </summary>
        IServerManager ServerManager { get; }

        /// <summary>
        /// Gets the check in manager
        /// </summary>
        ISibManager SibManager { get; }

        /// <summary>
        /// Gets the notification manager
        /// </summary>
        INotificationManager NotificationManager { get; }

        /// <summary>
        /// Gets the server diagnostics manager
        /// </summary>
        IServerDiagnosticsManager ServerDiagnosticsManager { get; }
    }
}
