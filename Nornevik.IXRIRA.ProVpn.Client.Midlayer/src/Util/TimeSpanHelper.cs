/*
 * Converts fractional milliseconds to a TimeSpan through whole ticks; 12.345 ms becomes 123450
 * ticks, and out-of-range values throw OverflowException.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer.Util
{
    public static class TimeSpanHelper
    {
        public static TimeSpan FromPreciseMilliseconds(double milliseconds)
        {
            var ticks = checked((long) (milliseconds * TimeSpan.TicksPerMillisecond));
            return TimeSpan.FromTicks(ticks);
        }
    }
}
