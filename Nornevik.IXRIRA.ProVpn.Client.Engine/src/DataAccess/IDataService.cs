using System;
using System.Security;
using System.Threading.Tasks;
using System.Threading;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Data Service interface
    /// </summary>
    internal interface IDataService
    {
        /// <summary>
        /// Static data updated event
        /// </summary>
        event EventHandler StaticDataUpdated;

        /// <summary>
        /// Gets the account billing information
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>BillingInfo</returns>
        Task<BillingInfo> BillingInfoGet(string userName, SecureString password, CancellationToken token);

        /// <summary>
        /// Gets the user profile info
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>UserProfileInfo</returns>
        Task<UserProfileInfo> Authenticate(string userName, SecureString password, CancellationToken token);

        /// <summary>
        /// Gets the update information
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>UpdateInfo</returns>
        Task<UpdateInfo> UpdateInfoGet(CancellationToken token);

        /// <summary>
        /// Gets the vpn configuration
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Configuration</returns>
        Task<string> ConfigurationGet(CancellationToken token);

        /// <summary>
        /// Gets the plans
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Plans</returns>
        Task<string[]> PlansGet(CancellationToken token);

        /// <summary>
        /// Gets the collection of servers information
        /// </summary>
        /// <param name="token">CancelletionToken</param>
        /// <returns>ServerInfos</returns>
        Task<ServerInfo[]> ServersInfoGet(CancellationToken token);

        /// <summary>
        /// Gets the collection of server load information
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>ServerLoadInfos</returns>
        Task<ServerLoadInfo[]> ServerLoadInfosGet(CancellationToken token);

        /// <summary>
        /// Gets the ip information
        /// </summary>
        /// <param name="token">CancelletionToken</param>
        /// <returns>IpInfo</returns>
        Task<IpInfo> IpInfoGet(CancellationToken token);
    }
}
