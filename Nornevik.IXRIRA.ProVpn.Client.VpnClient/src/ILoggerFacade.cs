/*
 * Abstracts writing a single text message to a log.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    public interface ILoggerFacade
    {
        void Log(string message);
    }
}
