/*
 * Builds VpnClient instances backed by one process manager, and supplies the identity constants
 * and the message repository through the VpnClientFactoryBase overrides. Every client created here
 * receives the same manager, so the clients share its events and state.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Ixrira.Vpn.Client.Messages;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.VpnClients.OpenVpn
{
	internal class OpenVpnClientFactory : VpnClientFactoryBase
	{
        // ===========================================================
        //  VARIABLES
        // ===========================================================
		public const string ClientDisplayName = "OpenVPN";
		public const string ClientId = "com.nornevik.vpnclient.openvpn";

        /// <summary>
        /// Handed to every client; the constructor rejects null.
        /// </summary>
        private readonly IVpnClientProcessManager _vpnClientProcessManager;

        // ===========================================================
        //  CONSTRUCTOR
        // ===========================================================
        public OpenVpnClientFactory(IVpnClientProcessManager vpnClientProcessManager)
	    {
	        if (vpnClientProcessManager == null)
	        {
	            throw new ArgumentNullException(nameof(vpnClientProcessManager));
	        }

	        _vpnClientProcessManager = vpnClientProcessManager;
	    }

	    // ===========================================================
        //  PROPERTIES: Public
        // ===========================================================
        public override string DisplayName => ClientDisplayName;

        public override string Id => ClientId;

        // ===========================================================
        //  METHODS: Protected
        // ===========================================================
        protected override IMessageRepository MessageRepositoryGet()
	    {
		    return new OpenVpnClientMessageRepository();
	    }

	    /// <summary>
	    /// The dispatcher and logger come from the base class; this factory adds only the shared
	    /// manager.
	    /// </summary>
	    protected override Client.VpnClient.VpnClient CreatePerform(IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade)
        {
		    return new OpenVpnClient(_vpnClientProcessManager, dispatcherFacade, loggerFacade);
        }
    }
}
