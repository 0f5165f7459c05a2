namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Application status
    /// </summary>
    internal enum DataAccessDomainAppState
    {
        /// <summary>
        /// Any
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
