using System.Threading.Tasks;
using System.Net.Http;
using System.Threading;
using System.Security;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess.Entities;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess
{
    /// <summary>
    /// Data loader interface
    /// </summary>
    public interface IDataLoader
    {
        /// <summary>
        /// Verifies user's username and password
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task<UserProfileInfo> Authenticate(string userName, SecureString password, CancellationToken token);

        /// <summary>
        /// Gets the billing info
        /// </summary>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>Task</returns>
        Task<BillingInfo> BillingInfoGet(string userName, SecureString password, CancellationToken token);

        /// <summary>
        /// Gets the static data
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Static Data</returns>
        Task<StaticData> StaticDataGet(CancellationToken token);

        /// <summary>
        /// Gets the ip info
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>Ip Info</returns>
        Task<IpInfo> IpInfoGet(CancellationToken token);

        /// <summary>
        /// Gets the server load information
        /// </summary>
        /// <param name="token">CancellationToken</param>
        /// <returns>LoadBalanceInfo</returns>
        Task<LoadBalanceInfo> LoadBalanceInfoGet(CancellationToken token);
    }
}
