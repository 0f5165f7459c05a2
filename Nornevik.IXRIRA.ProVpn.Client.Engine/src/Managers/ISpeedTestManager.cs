namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    /// <summary>
    /// Speed test manager interface; it has no members yet.
    /// </summary>
    internal interface ISpeedTestManager
    {
    }
}
