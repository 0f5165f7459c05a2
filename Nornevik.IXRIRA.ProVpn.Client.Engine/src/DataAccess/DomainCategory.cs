namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Domain category
    /// </summary>
    public enum DomainCategory
    {
        /// <summary>
        /// Authentication category
        /// </summary>
        Authentication = 0,

        /// <summary>
        /// Accont notification category
        /// </summary>
        AccountNotification = 1,

        /// <summary>
        /// Ip info category
        /// </summary>
        Ip = 2,

        /// <summary>
        /// Static data category
        /// </summary>
        StaticData = 3
    }
}
