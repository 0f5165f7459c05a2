namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// SIB manager interface; it has no members yet.
    /// </summary>
    internal interface ISibManager
    {
    }
}
