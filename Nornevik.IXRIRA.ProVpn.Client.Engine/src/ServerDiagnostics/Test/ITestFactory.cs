/*
 * Builds the three diagnostic tests from their options: a ping test yielding a PingTestResult, and
 * upload and download tests that run over a given IHttpClient and yield a TimeSpan.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
    public interface ITestFactory
    {
        ITest<PingTestResult> PingTestCreate(PingTestOptions options);

        ITest<TimeSpan> UploadTestCreate(IHttpClient httpClient, UploadTestOptions options);

        ITest<TimeSpan> DownloadTestCreate(IHttpClient httpClient, DownloadTestOptions options);
    }
}
