using System;
using System.Timers;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    /// <summary>
    /// Provides a dispatcher oriented timer.
    /// </summary>
    public class DispatchTimer : Timer, IDispatchTimer
    {
        private readonly IDispatcher _dispatcher;

        /// <summary>
        /// Implemented explicitly, this converts between TimeSpan and the base timer's interval in
        /// milliseconds; 1.5 seconds becomes 1500.
        /// </summary>
        TimeSpan IDispatchTimer.Interval
        {
            get { return TimeSpan.FromMilliseconds(Interval); }
            set { Interval = value.TotalMilliseconds; }
        }

        /// <summary>
        /// Occurs when the interval elapses
        /// </summary>
        public new event EventHandler<ElapsedEventArgs> Elapsed;

        /// <summary>
        /// Raises the <see cref="Elapsed"/> event.
        /// </summary>
        /// <param name="args">An <see cref="ElapsedEventArgs">ElapsedEventArgs</see>
        /// object that contains the event data.</param>
        protected virtual void OnElapsed(ElapsedEventArgs args)
        {
            Elapsed?.Invoke(this, args);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DispatchTimer"/> class.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">dispatcher</exception>
        /// <param name="dispatcher">An <see cref="IDispatcher" />-implementing object
        /// that is used in order to properly synchronize event handling.</param>
        public DispatchTimer(IDispatcher dispatcher)
        {
            if (dispatcher == null)
                throw Error.ArgumentNull(nameof(dispatcher));

            _dispatcher = dispatcher;
            // The base timer raises Elapsed on a thread-pool thread; this handler forwards it
            // through the dispatcher before the new Elapsed event is raised.
            base.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// Handles the elapsed event of the timer.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">An <see cref="ElapsedEventArgs">ElapsedEventArgs</see>
        /// object that contains the event data.</param>
        protected virtual void Timer_Elapsed(object sender, ElapsedEventArgs args)
        {
            // Subscribers run inside the dispatcher call, so a slow handler delays this timer
            // thread. Subscribing to base.Elapsed directly would skip this step.
            _dispatcher.Invoke(() =>
            {
                OnElapsed(args);
            });
        }

        void IDispatchTimer.Start()
        {
            Start();
        }

        void IDispatchTimer.Stop()
        {
            Stop();
        }
    }
}
