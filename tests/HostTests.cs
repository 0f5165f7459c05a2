using Xunit;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    public class HostTests
    {
        [Fact]
        public void InitBringsTheEngineToTheLoginStateAndSendsTheIpInfo()
        {
            using (var host = new HostProcess())
            {
                host.Send("init");
                var entered = host.WaitFor("state Initializing entered");
                var exited = host.WaitFor("state Initializing exited", entered);
                var login = host.WaitFor("state AuthenticationRequired entered", exited);
                host.WaitFor("event OriginalIpInfoChanged", login);
                host.WaitFor("event VpnIpInfoChanged", login);
                host.Send("quit");
                host.WaitFor("bye");
            }
        }
    }
}
