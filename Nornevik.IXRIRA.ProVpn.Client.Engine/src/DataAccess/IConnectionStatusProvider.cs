namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Connection status interface
    /// </summary>
    internal interface IConnectionStatusProvider
    {
        /// <summary>
        /// Gets a value indicating whether application is connected to server
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Initializes a new instance of class
        /// </summary>
        void Initialize();
    }
}
