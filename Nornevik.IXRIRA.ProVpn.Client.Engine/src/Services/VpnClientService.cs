/*
 * Exposes the available VPN clients and the selected client from the VPN client manager, and turns
 * connect, cancel, disconnect and reconnect requests into state machine events. Client
 * descriptions are built on demand from the manager's factories as VpnClientInfo values holding
 * each factory's Id and DisplayName. Connection requests are posted with EventHandleAsync and
 * return without a result.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    class VpnClientService : IVpnClientService
    {
        private readonly IVpnClientManager _vpnClientManager = null;
        private readonly IStateMachine _stateMachine = null;

        public VpnClientService(IVpnClientManager vpnClientManager, IStateMachine stateMachine)
        {
            if (vpnClientManager == null)
            {
                throw Error.ArgumentNull("vpnClientManager");
            }

            if (stateMachine == null)
            {
                throw Error.ArgumentNull("stateMachine");
            }

            _vpnClientManager = vpnClientManager;
            _stateMachine = stateMachine;
        }

        public ReadOnlyCollection<VpnClientInfo> VpnClients
        {
            get
            {
                // Each read projects every factory entry's Value into a new VpnClientInfo and
                // wraps a fresh list, so two reads give different collection instances, ordered as
                // VpnClientFactories enumerates.
                return _vpnClientManager.VpnClientFactories
                                        .Select(x => new VpnClientInfo(x.Value.Id, x.Value.DisplayName))
                                        .ToList()
                                        .AsReadOnly();
            }
        }

        public String VpnClientSelectedId
        {
            get { return _vpnClientManager.VpnClientSelectedId; }
            set { _vpnClientManager.VpnClientSelectedId = value; }
        }

        public VpnClientInfo VpnClientGet(String vpnClientId)
        {
            // The id goes to the factory collection's indexer without a null check; what happens
            // for an unknown or null id is decided by that collection.
            var factory = _vpnClientManager.VpnClientFactories[vpnClientId];

            return new VpnClientInfo(factory.Id, factory.DisplayName);
        }

        public void ConnectAsync(SelectionMode mode)
        {
            _stateMachine.EventHandleAsync(new ConnectRequestedEvent(mode));
        }

        public void ConnectCancelAsync()
        {
            _stateMachine.EventHandleAsync(new CancelRequestedEvent());
        }

        public void DisconnectAsync()
        {
            _stateMachine.EventHandleAsync(new DisconnectRequestedEvent());
        }

        public void ReconnectAsync()
        {
            // Reconnect is a disconnect request tagged with DisconnectReason.Reconnect, while
            // DisconnectAsync uses the parameterless event whose reason keeps its type's default
            // value.
            _stateMachine.EventHandleAsync(new DisconnectRequestedEvent(DisconnectReason.Reconnect));
        }

        public event EventHandler VpnClientSelectedChanged
        {
            add { _vpnClientManager.VpnClientSelectedChanged += value; }
            remove { _vpnClientManager.VpnClientSelectedChanged -= value; }
        }
    }
}
