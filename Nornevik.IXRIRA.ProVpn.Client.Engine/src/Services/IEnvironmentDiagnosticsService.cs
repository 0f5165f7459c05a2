namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    /// <summary>
    /// Environment diagnostics service interface; it has no members yet.
    /// </summary>
    public interface IEnvironmentDiagnosticsService
    {
    }
}
