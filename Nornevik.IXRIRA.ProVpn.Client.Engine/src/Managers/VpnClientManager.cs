/*
 * Chooses a VPN protocol implementation from factories discovered once at construction and keyed
 * by Id, and drives a single active client created from the selected one. ConnectAsync tears down
 * any current client, creates a new one, forwards its interruption events, and connects it with
 * the OpenVPN parameters from the parameter provider. DisconnectAsync needs a client created by an
 * earlier ConnectAsync. DisconnectAllAsync does not touch that client: it creates a fresh client
 * from each factory and disconnects them all.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    internal class VpnClientManager : IVpnClientManager
    {
        private readonly IVpnClientFactoryDiscoverer _vpnClientFactoryDiscoverer;
        private readonly IVpnClientParameterProvider _vpnClientParameterProvider;
        private readonly ISettingsProvider _settingsProvider;
        private readonly IDispatcherFacade _dispatcherFacade;
        private readonly ILoggerFacade _loggerFacade;

        /// <summary>
        /// Null until the first ConnectAsync and again after each DisconnectAsync.
        /// </summary>
        private VpnClient.VpnClient _vpnClient;

        /// <summary>
        /// Keyed by factory Id. Duplicate ids make ToDictionary throw in the constructor, so the
        /// map is unique and fixed for the manager's lifetime.
        /// </summary>
        public ReadOnlyDictionary<string, IVpnClientFactory> VpnClientFactories { get; }

        /// <summary>
        /// Resolution order: the saved id if a factory has it, then the discoverer's default if a
        /// factory has it, else KeyNotFoundException. Example: saved "x" is unknown and default "y"
        /// exists, so the getter returns "y". The setter stores any value without checking it and
        /// raises the event only when the value changes.
        /// </summary>
        public string VpnClientSelectedId
        {
            get
            {
                var vpnClientId = default(string);

                if (_settingsProvider.VpnClientSelectedId != null &&
                    VpnClientFactories.ContainsKey(_settingsProvider.VpnClientSelectedId))
                {
                    vpnClientId = _settingsProvider.VpnClientSelectedId;
                }
                else if (_vpnClientFactoryDiscoverer.VpnClientDefaultSelectedId != null &&
                         VpnClientFactories.ContainsKey(_vpnClientFactoryDiscoverer.VpnClientDefaultSelectedId))
                {
                    vpnClientId = _vpnClientFactoryDiscoverer.VpnClientDefaultSelectedId;
                }
                else
                {
                    throw new KeyNotFoundException("vpnClientSelectedId");
                }

                return vpnClientId;
            }

            set
            {
                if (_settingsProvider.VpnClientSelectedId != value)
                {
                    _settingsProvider.VpnClientSelectedId = value;
                    OnVpnClientSelectedChanged(EventArgs.Empty);
                }
            }
        }

        public event EventHandler VpnClientSelectedChanged;

        private void OnVpnClientSelectedChanged(EventArgs args)
        {
            VpnClientSelectedChanged?.Invoke(this, args);
        }

        public event EventHandler<ConnectionInterruptedEventArgs> ConnectionInterrupted;

        private void OnConnectionInterrupted(ConnectionInterruptedEventArgs args)
        {
            ConnectionInterrupted?.Invoke(this, args);
        }

        public VpnClientManager(
            IVpnClientFactoryDiscoverer vpnClientFactoryDiscoverer,
            IVpnClientParameterProvider vpnClientParameterProvider,
            ISettingsProvider settingsProvider,
            IDispatcherFacade dispatcherFacade,
            ILoggerFacade loggerFacade)
        {
            if (vpnClientFactoryDiscoverer == null)
            {
                throw Error.ArgumentNull(nameof(vpnClientFactoryDiscoverer));
            }

            if (vpnClientParameterProvider == null)
            {
                throw Error.ArgumentNull(nameof(vpnClientParameterProvider));
            }

            if (settingsProvider == null)
            {
                throw Error.ArgumentNull(nameof(settingsProvider));
            }

            if (dispatcherFacade == null)
            {
                throw Error.ArgumentNull(nameof(dispatcherFacade));
            }

            if (loggerFacade == null)
            {
                throw Error.ArgumentNull(nameof(loggerFacade));
            }

            _vpnClientFactoryDiscoverer = vpnClientFactoryDiscoverer;
            _vpnClientParameterProvider = vpnClientParameterProvider;
            _settingsProvider = settingsProvider;
            _dispatcherFacade = dispatcherFacade;
            _loggerFacade = loggerFacade;

            // Discovery runs once. A null or empty result fails construction, so every later
            // lookup has at least one factory to work with.
            var vpnClientFactories = _vpnClientFactoryDiscoverer.Discover();
            if (vpnClientFactories == null || !vpnClientFactories.Any())
            {
                throw Error.Argument("Discovered protocol list is null or empty.");
            }

            VpnClientFactories = new ReadOnlyDictionary<string, IVpnClientFactory>(
                vpnClientFactories.ToDictionary(x => x.Id));
        }

        public async Task ConnectAsync(IVpnEndPoint vpnEndPoint, CancellationToken cancellationToken)
        {
            if (vpnEndPoint == null)
            {
                throw Error.ArgumentNull(nameof(vpnEndPoint));
            }

            // Resolved before the old client is torn down, so a selection that cannot be resolved
            // throws while the existing connection is still intact.
            var selectedProtocolFactory = VpnClientFactories[VpnClientSelectedId];

            // Any previous client is disconnected and disposed before it is replaced.
            if (_vpnClient != null)
            {
                await DisconnectAsync();
            }

            _vpnClient = selectedProtocolFactory.Create(_dispatcherFacade, _loggerFacade);
            // Only IsRecoverable is copied into fresh event args. The subscription belongs to this
            // client instance and ends when that client is replaced.
            _vpnClient.ConnectionInterrupted += (sender, args) =>
            {
                OnConnectionInterrupted(new ConnectionInterruptedEventArgs(args.IsRecoverable));
            };

            // The parameters are awaited before the client's ConnectAsync runs, and the same token
            // covers both the parameter fetch and the connection.
            await _vpnClient.ConnectAsync(
                vpnEndPoint,
                await OpenVpnParametersGetAsync(cancellationToken),
                cancellationToken);
        }

        /// <summary>
        /// Precondition: a client must exist, set by ConnectAsync. Afterward the field is cleared
        /// so the next ConnectAsync starts fresh.
        /// </summary>
        public async Task DisconnectAsync()
        {
            await _vpnClient.DisconnectAsync();
            _vpnClient.Dispose();
            _vpnClient = null;
        }

        /// <summary>
        /// Builds one new client per factory and runs all disconnects in parallel, then disposes
        /// each client.
        /// </summary>
        public async Task DisconnectAllAsync()
        {
            var vpnClients = VpnClientFactories.Select(x => x.Value
                .Create(_dispatcherFacade, _loggerFacade))
                .ToList();

            await Task.WhenAll(vpnClients.Select(vpnClient => vpnClient.DisconnectAsync()));

            vpnClients.ForEach(x => x.Dispose());
        }

        /// <summary>
        /// The password is fetched separately for OpenVPN and PPTP. The configuration is the only
        /// value loaded asynchronously with the token, and the transport is always "UDP".
        /// </summary>
        private async Task<Dictionary<string, object>> OpenVpnParametersGetAsync(CancellationToken token)
        {
            var connectionConfiguration = await _vpnClientParameterProvider.OpenVpnConfigGetAsync(token);

            return new Dictionary<string, object>
            {
                {"username", _vpnClientParameterProvider.VpnUsernameGet()},
                {"password", _vpnClientParameterProvider.OpenVpnPasswordGet()},
                {"passwordPptp" , _vpnClientParameterProvider.PptpPasswordGet()},
                {"configuration", connectionConfiguration},
                {"transportProtocol", "UDP"}
            };
        }
    }
}
