/*
 * Picks a server by handing the request to a strategy: the factory supplies one for the given
 * selection mode and options, and this manager only awaits that strategy's test and returns the
 * server it yields.
 */
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Factory;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics
{
    internal class ServerDiagnosticsManager : IServerDiagnosticsManager
    {
        private readonly IServerSelectorStrategyFactory _serverSelectorStrategyFactory;

        public ServerDiagnosticsManager(IServerSelectorStrategyFactory serverSelectorStategyFactory)
        {
            if (serverSelectorStategyFactory == null) { throw Error.ArgumentNull(nameof(serverSelectorStategyFactory)); }

            _serverSelectorStrategyFactory = serverSelectorStategyFactory;
        }

        public async Task<Server> ServerSelectAsync(SelectionMode selectionMode, ServerSelectorOptions options, CancellationToken cancellationToken)
        {
            if (options == null) { throw Error.ArgumentNull(nameof(options)); }

            // The strategy is fetched from the factory on every call, and no selection state is
            // kept here; cancellation is left to the strategy's test through the token passed in.
            return await _serverSelectorStrategyFactory.GetInstance(selectionMode, options).ServerSelectTest(cancellationToken);
        }
    }
}
