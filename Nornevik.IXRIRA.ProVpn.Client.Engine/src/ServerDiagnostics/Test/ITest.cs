/*
 * A disposable, cancellable diagnostic test run against a server IP address that yields a result
 * of type T.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
    public interface ITest<T> : IDisposable
    {
        Task<T> RunAsync(IPAddress serverIpAddress, CancellationToken cancellationToken);
    }
}
