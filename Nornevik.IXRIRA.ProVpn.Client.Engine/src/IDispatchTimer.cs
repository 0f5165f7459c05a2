/*
 * Timer abstraction with a settable interval, start and stop control, an Elapsed event and
 * disposal.
 */
using System;
using System.Timers;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IDispatchTimer : IDisposable
    {
        event EventHandler<ElapsedEventArgs> Elapsed;

        TimeSpan Interval { get; set; }

        void Start();

        void Stop();
    }
}
