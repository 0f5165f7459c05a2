/*
 * Adapts the framework Ping class to IPing, turning each reply's status and millisecond round-trip
 * time into a PingResult. Disposing the wrapper disposes its single Ping.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	internal class PingWrapper : IPing
	{
		private readonly Ping _ping;

		internal PingWrapper()
		{
			_ping = new Ping();
		}

		public async Task<PingResult> SendPingAsync(IPAddress ipAddress, int timeout)
		{
			var reply = await _ping.SendPingAsync(ipAddress, timeout);

			return new PingResult(reply.Status, TimeSpan.FromMilliseconds(reply.RoundtripTime));
		}

		public void SendAsyncCancel()
		{
			_ping.SendAsyncCancel();
		}

		public void Dispose()
		{
			_ping.Dispose();
		}
	}
}
