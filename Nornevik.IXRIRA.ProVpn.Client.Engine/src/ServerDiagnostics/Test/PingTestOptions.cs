/*
 * Settings for PingTest: ping count, per-ping timeout, and delay between pings, which defaults to
 * one second when omitted. PingTest validates them.
 */
using System;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	public class PingTestOptions
	{
		public int Count { get; }

		public TimeSpan Timeout { get; }

		public TimeSpan Interval { get; }

		public PingTestOptions(int count, TimeSpan timeout, TimeSpan? interval = null)
		{
			Count = count;
			Timeout = timeout;
			Interval = interval == null ? TimeSpan.FromSeconds(1) : interval.Value;
		}
	}
}
