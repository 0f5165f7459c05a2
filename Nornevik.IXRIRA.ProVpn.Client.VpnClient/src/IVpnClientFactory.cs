/*
 * Creates VPN clients from a dispatcher and logger, with an id and name.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    public interface IVpnClientFactory
    {
        string Id { get; }

        string DisplayName { get; }


        VpnClient Create(IDispatcherFacade dispatcherFacade, ILoggerFacade loggerFacade);
    }
}
