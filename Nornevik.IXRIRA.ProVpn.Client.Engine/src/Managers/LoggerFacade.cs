/*
 * Forwards VPN client log text to LoggerService at Info level under the "VpnClient" category.
 */
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util.Logging;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    internal class LoggerFacade : ILoggerFacade
    {
        public void Log(string message)
        {
            LoggerService.Info("VpnClient", message, "000001");
        }
    }
}
