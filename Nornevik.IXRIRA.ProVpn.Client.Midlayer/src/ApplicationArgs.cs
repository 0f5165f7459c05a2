/*
 * Supplies the engine's application arguments; server load visibility is always reported as off.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    public class ApplicationArgs : IApplicationArgs
    {
        public bool IsServerLoadVisible
        {
            get { return false; }
        }
    }
}
