using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.ServerSelectorStrategies
{
    /// <summary>
    /// ServerSelector strategy interface
    /// </summary>
    internal interface IServerSelectorStrategy
    {
        /// <summary>
        /// Selects the server
        /// </summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>Task</returns>
        Task<Server> ServerSelectTest(CancellationToken cancellationToken);
    }
}
