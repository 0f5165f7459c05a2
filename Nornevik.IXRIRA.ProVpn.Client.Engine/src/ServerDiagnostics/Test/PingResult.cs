/*
 * Holds the status and round-trip time of one ping, as produced by PingWrapper and filtered by
 * PingTest.
 */
using System;
using System.Net.NetworkInformation;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	internal class PingResult
	{
		public IPStatus IPStatus { get; }

		public TimeSpan RoundTripTime { get; }

		public PingResult(IPStatus ipStatus, TimeSpan roundTripTime)
		{
			IPStatus = ipStatus;
			RoundTripTime = roundTripTime;
		}
	}
}
