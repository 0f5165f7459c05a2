/*
 * Overrides the engine's test factory so each ping test is a new PingTest built from the given
 * options.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.ServerDiagnostics
{
    public class TestFactory : Engine.ServerDiagnostics.Test.TestFactory
    {
        public override ITest<PingTestResult> PingTestCreate(PingTestOptions options)
        {
            return new PingTest(options);
        }
    }
}
