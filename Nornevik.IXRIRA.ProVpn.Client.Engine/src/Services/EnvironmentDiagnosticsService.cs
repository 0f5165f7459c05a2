/*
 * Implements the environment diagnostics service interface with nothing beyond an empty
 * constructor.
 */
namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    class EnvironmentDiagnosticsService : IEnvironmentDiagnosticsService
    {
        public EnvironmentDiagnosticsService()
        {
        }
    }
}
