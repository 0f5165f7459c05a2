/*
 * Sends an asynchronous ping to an address with a timeout, can cancel it, and is disposable.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
    internal interface IPing : IDisposable
    {
        Task<PingResult> SendPingAsync(IPAddress address, int timeout);

        void SendAsyncCancel();
    }
}
