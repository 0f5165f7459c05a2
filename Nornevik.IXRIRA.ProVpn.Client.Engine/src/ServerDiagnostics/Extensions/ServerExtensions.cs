/*
 * Extension helpers for servers: a ping test that reports success or failure as a TaskResult, and
 * a log of the servers picked for testing.
 */
#region Using Directives

using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test;
using Nornevik.Ixrira.Vpn.Client.Messages;
using Nornevik.Util;

#endregion

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Extensions
{
	internal static class ServerExtensions
	{
		public static async Task<TaskResult<PingTestResult>> PingTestTry(this Server server, ITest<PingTestResult> pingTest, CancellationToken cancellationToken)
		{
			PingTestResult result = null;
			Exception exception = null;
			// Parsing happens outside the try, so a malformed IpAddress throws FormatException to
			// the caller instead of becoming a failed result.
			var ipAddress = IPAddress.Parse(server.IpAddress);
			try
			{
				result = await pingTest.RunAsync(ipAddress, cancellationToken);
				MessageService.Log("ENG.HMC.000007", server.Id,server.IpAddress,result.ToString());
			}
			catch (OperationCanceledException)
			{
				// Cancellation is rethrown so the caller stops. Any other exception becomes a
				// result with success false and the exception attached.
				throw;
			}
			catch (Exception e)
			{
				exception = e;
			}

			return new TaskResult<PingTestResult>(result, exception == null, exception);
		}

		public static void LogServersUnderTest(this Server[] servers)
		{
			var count = 1;
			foreach (var server in servers)
			{
				// The "00.##" format pads integers to two digits: 1 becomes 01, and 12 stays 12.
				MessageService.Log("ENG.HMC.000006",(count++).ToString("00.##"), server.Id, server.IpAddress);
				
			}
		}

		public static void DebugLog(this Server[] servers)
		{
			foreach (var server in servers)
			{
				
			}
		}
	}
}
