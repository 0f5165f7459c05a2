/*
 * Upload size in bytes and request timeout for UploadTest, which rejects values that are not
 * positive.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	public class UploadTestOptions
	{
		public readonly long Size;

		public readonly TimeSpan Timeout;

		public UploadTestOptions(long size, TimeSpan timeout)
		{
			Size = size;
			Timeout = timeout;
		}
	}
}
