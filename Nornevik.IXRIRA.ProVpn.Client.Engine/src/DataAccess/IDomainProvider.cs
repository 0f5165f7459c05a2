namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Domain provider interface
    /// </summary>
    internal interface IDomainProvider
    {
        /// <summary>
        /// Gets the domains
        /// </summary>
        /// <param name="category">Category</param>
        /// <returns>Array of Domain names</returns>
        string[] DomainsGet(DomainCategory category);
    }
}
