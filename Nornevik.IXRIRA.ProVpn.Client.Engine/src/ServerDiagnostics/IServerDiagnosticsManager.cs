using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics
{
    /// <summary>
    /// Server diagnostics manager
    /// </summary>
    internal interface IServerDiagnosticsManager
    {
        /// <summary>
        /// Selects the server based on the selection mode and options
        /// </summary>
        /// <param name="selectionMode">SelectionMode</param>
        /// <param name="options">Options</param>
        /// <param name="cancellationToken">CancelltionToken</param>
        /// <returns>Task</returns>
        Task<Server> ServerSelectAsync(SelectionMode selectionMode, ServerSelectorOptions options, CancellationToken cancellationToken);
    }
}
