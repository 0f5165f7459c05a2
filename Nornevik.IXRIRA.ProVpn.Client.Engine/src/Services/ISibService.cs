namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// SIB service interface; it has no members yet.
    /// </summary>
    public interface ISibService
    {
    }
}
