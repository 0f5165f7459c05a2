/*
 * Holds the successful round-trip times of a ping test and their mean, and the mean alone defines
 * equality and the hash code.
 */
using System;
using System.Linq;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.ServerDiagnostics.Test
{
	public class PingTestResult
	{
		public readonly TimeSpan[] RoundTripTimes;

		public readonly TimeSpan RoundTripTimeAverage;

		public PingTestResult(params TimeSpan[] roundTripTimes)
		{
			if (roundTripTimes == null)
			{
				throw Error.ArgumentNull(nameof(roundTripTimes));
			}
			// An empty array means no ping succeeded, and it is rejected rather than averaged.
			if (roundTripTimes.Length == 0)
			{
				throw Error.InvalidOperation("No round trip times is an invalid result");
			}

			RoundTripTimes = roundTripTimes;
			RoundTripTimeAverage = PreciseAverageTimeSpan(roundTripTimes);
		}

		public override string ToString()
		{
			var roundTripTimesString = string.Join(", ", RoundTripTimes.Select(x => x.TotalMilliseconds));
			var averageMilliseconds = RoundTripTimeAverage.TotalMilliseconds;
			// For times of 10 and 15 ms this gives "10, 15 ; 12.5 ms".
			return $"{roundTripTimesString} ; {averageMilliseconds} ms";
		}

		public override bool Equals(object obj)
		{
			var result = obj as PingTestResult;
			// Two results with different samples but the same average compare equal.
			return result != null && RoundTripTimeAverage == result.RoundTripTimeAverage;
		}

		public override int GetHashCode()
		{
			return RoundTripTimeAverage.GetHashCode();
		}

		private static TimeSpan PreciseAverageTimeSpan(TimeSpan[] timeSpans)
		{
			if (timeSpans.Length == 1)
			{
				return timeSpans.Single();
			}

			// Averages in milliseconds and converts back to ticks: 10 ms and 15 ms give 12.5 ms,
			// which is 125000 ticks.
			return TimeSpan.FromTicks((long) (timeSpans.Average(x => x.TotalMilliseconds) * TimeSpan.TicksPerMillisecond));
		}
	}
}
