/*
 * Placeholder manager with no state or behaviour.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    internal class SibManager : ISibManager
    {
        public SibManager() { }
    }
}
