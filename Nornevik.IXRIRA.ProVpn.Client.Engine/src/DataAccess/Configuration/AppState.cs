namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Configuration
{
    /// <summary>
    /// Application state
    /// </summary>
    public enum AppState
    {
        /// <summary>
        /// Status is undefined
        /// </summary>
        Any = 0,

        /// <summary>
        /// Application in disconnected state
        /// </summary>
        Disconnected = 1,

        /// <summary>
        /// Application in connected state
        /// </summary>
        Connected = 2
    }
}
