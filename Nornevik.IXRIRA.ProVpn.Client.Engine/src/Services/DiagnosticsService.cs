/*
 * Exposes the diagnostics manager's original and VPN IP information through the service interface,
 * reading both values from the manager on each access. The two change events pass every
 * subscription straight to the manager's events, so the manager stores and raises the handlers.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    internal class DiagnosticsService : IDiagnosticsService
    {
        private readonly IDiagnosticsManager _diagnosticsManager = null;

        public IpInfo IpInfoOriginal
        {
            get { return _diagnosticsManager.IpInfoOriginal; }
        }

        public IpInfo IpInfoVpn
        {
            get { return _diagnosticsManager.IpInfoVpn; }
        }

        public event EventHandler IpInfoOriginalChanged
        {
            add { _diagnosticsManager.IpInfoOriginalChanged += value; }
            remove { _diagnosticsManager.IpInfoOriginalChanged -= value; }
        }

        public event EventHandler IpInfoVpnChanged
        {
            add { _diagnosticsManager.IpInfoVpnChanged += value; }
            remove { _diagnosticsManager.IpInfoVpnChanged -= value; }
        }

        public DiagnosticsService(IDiagnosticsManager diagnosticsManager)
        {
            // A null manager is rejected here because every property and event accessor uses it
            // without further checks.
            if (diagnosticsManager == null)
            {
                throw new ArgumentNullException("diagnosticsManager");
            }

            _diagnosticsManager = diagnosticsManager;
        }
    }
}
