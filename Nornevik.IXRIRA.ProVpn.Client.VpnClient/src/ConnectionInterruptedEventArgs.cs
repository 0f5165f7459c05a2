using System;



namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    /// <summary>
    /// Event args describing the connection interruption status of a single VPN client.
    /// </summary>
    public class ConnectionInterruptedEventArgs : EventArgs
    {
        /// <summary>
        /// Whether the related client will try to reconnect; false when the connection has ended.
        /// </summary>
        public bool IsRecoverable { get; }

        /// <summary>
        /// A new connection interruption event args with the given info
        /// </summary>
        /// <param name="isRecoverable">Whether the related client will try to reconnect.</param>
        public ConnectionInterruptedEventArgs(bool isRecoverable)
        {
            IsRecoverable = isRecoverable;
        }
    }
}
