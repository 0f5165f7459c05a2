/*
 * Creates ping, upload and download tests, one new instance per call. The methods are virtual, so
 * a subclass can return other ITest implementations.
 */
using System;
using System.Net.Http;
using Nornevik.IXRIRA.ProVpn.Client.Engine.DataAccess;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	public class TestFactory : ITestFactory
	{
		public virtual ITest<PingTestResult> PingTestCreate(PingTestOptions options)
		{
			return new PingTest(options);
		}

		public virtual ITest<TimeSpan> UploadTestCreate(IHttpClient httpClient, UploadTestOptions options)
		{
			return new UploadTest(httpClient, options);
		}

		public virtual ITest<TimeSpan> DownloadTestCreate(IHttpClient httpClient, DownloadTestOptions options)
		{
			return new DownloadTest(httpClient, options);
		}
	}
}
