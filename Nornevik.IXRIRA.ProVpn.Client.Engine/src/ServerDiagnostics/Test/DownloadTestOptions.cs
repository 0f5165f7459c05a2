/*
 * Immutable payload size and timeout pair for DownloadTest, which checks both when it is
 * constructed.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	public class DownloadTestOptions
	{
		public readonly DownloadTestPayload Payload;

		public readonly TimeSpan Timeout;

		public DownloadTestOptions(DownloadTestPayload payload, TimeSpan timeout)
		{
			Payload = payload;
			Timeout = timeout;
		}
	}
}
