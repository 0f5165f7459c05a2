/*
 * Startup options; holds one flag for whether server load is shown.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IApplicationArgs
    {
        bool IsServerLoadVisible { get; }
    }
}
