using System;
using System.Threading;
using System.Threading.Tasks;

namespace Nornevik.Util.Time
{
    /// <summary>
    /// The clock and the delays the engine waits on.
    /// </summary>
    public static class TimeService
    {
        public static DateTime Now => DateTime.Now;

        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken = default)
        {
            return Task.Delay(delay, cancellationToken);
        }
    }
}
