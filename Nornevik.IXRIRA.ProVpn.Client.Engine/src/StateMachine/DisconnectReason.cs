namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    /// <summary>
    /// Why a connection ended. The numeric values are explicit, so keep them stable if they are
    /// stored or compared.
    /// </summary>
    public enum DisconnectReason
    {
        /// <summary>
        /// unknown reason
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// General disconnect
        /// </summary>
        Disconnect = 1,

        /// <summary>
        /// Logout by user
        /// </summary>
        UserRequestedLogout = 2,

        /// <summary>
        /// Account was disabled
        /// </summary>
        AccountDisabled = 3,

        /// <summary>
        /// Account subscription has expired
        /// </summary>
        SubscriptionExpired = 4,

        /// <summary>
        /// VPN authentication failed
        /// </summary>
        VPNAuthenticationFailed = 5,

        /// <summary>
        /// Reconnect
        /// </summary>
        Reconnect = 6,

        /// <summary>
        /// Connect to another server
        /// </summary>
        ConnectToAnotherServer = 7,

        /// <summary>
        /// Recoverable connection failure
        /// </summary>
        ConnectingFailed_Recoverable = 8,

        /// <summary>
        /// Non recoverable connection failure
        /// </summary>
        ConnectingFailed_Nonrecoverable = 9
    }
}
