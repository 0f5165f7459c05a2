namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients
{
    /// <summary>
    /// The condition that the managed VPN client is reporting. The state machine uses this value to decide the VPN
    /// state.
    /// </summary>
    public enum VpnClientCondition
    {
        /// <summary>
        /// The condition that the managed VPN client is reporting, does not influence the state machine's transitions.
        /// </summary>
        NotImportant = -1,

        /// <summary>
        /// Currently in the process of establishing a VPN connection.
        /// </summary>
        Connecting,

        /// <summary>
        /// Currently shutting down the VPN client.
        /// </summary>
        Disconnecting,

        /// <summary>
        /// A VPN connection could not be established.
        /// </summary>
        ConnectionFailed,

        /// <summary>
        /// Neither connecting nor a connection is established.
        /// </summary>
        Disconnected,

        /// <summary>
        /// The process used to launch the VPN connection has been launched.
        /// </summary>
        ConnectionInitiated,

        /// <summary>
        /// The VPN connection is established.
        /// </summary>
        Connected,

        /// <summary>
        /// The configuration was wrong and/or not delivered in the correct format to the VPN client.
        /// </summary>
        ConfigurationError,

        /// <summary>
        /// Authentication failed.
        /// Initiated for example on wrong username or password upon connect.
        /// </summary>
        AuthFailed,

        /// <summary>
        /// The VPN client was not able to negotiate a VPN connection in time.
        /// </summary>
        Timeout,
    }
}
