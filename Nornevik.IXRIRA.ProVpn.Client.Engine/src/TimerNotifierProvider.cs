using System;
using Nornevik.Util.ExceptionHandling;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    internal class TimerNotifierProvider : ITimerNotifierProvider
    {
        /// <summary>
        /// This is lazy because the state machine it points to may itself depend on this provider;
        /// reading Value only in Initialize breaks the creation cycle.
        /// </summary>
        private readonly Lazy<IStateTransitionNotifierProvider> _stateTransitionNotifierProvider;

        /// <summary>
        /// Invokes when a static data timer needs to change its status.
        /// </summary>
        public event EventHandler<StaticDataTimerEventArgs> StaticDataTimerAction;

        /// <summary>
        /// Invokes when a static data timer needs to change its status.
        /// </summary>
        /// <param name="args">The event data.</param>
        private void OnStaticDataTimerAction(StaticDataTimerEventArgs args)
        {
            StaticDataTimerAction?.Invoke(this, args);
        }

        public TimerNotifierProvider(Lazy<IStateTransitionNotifierProvider> stateTransitionNotifierProvider)
        {
            if (stateTransitionNotifierProvider == null)
                throw Error.ArgumentNull(nameof(stateTransitionNotifierProvider));

            _stateTransitionNotifierProvider = stateTransitionNotifierProvider;
        }

        public void Initialize()
        {
            // Initialize subscribes again every time it is called, and repeated calls raise
            // duplicate timer events.
            _stateTransitionNotifierProvider.Value.StateLoadingNotifier.Exited += StateLoadingNotifier_Exited;
            _stateTransitionNotifierProvider.Value.StateAuthenticationRequiredNotifier.Entered += StateAuthenticationRequiredNotifier_Entered;
        }

        /// <summary>
        /// Leaving the loading state signals the start of the static data refresh.
        /// </summary>
        private void StateLoadingNotifier_Exited(object sender, EventArgs e)
        {
            try
            {
                OnStaticDataTimerAction(new StaticDataTimerEventArgs(TimerAction.Start));
            }
            catch (Exception ex)
            {
                // Exceptions from subscribers are handled here so they do not propagate into the
                // state machine's transition.
                ExceptionService.Handle(ex);
            }
        }

        /// <summary>
        /// Entering the authentication-required state signals the refresh to stop.
        /// </summary>
        private void StateAuthenticationRequiredNotifier_Entered(object sender, EventArgs e)
        {
            try
            {
                OnStaticDataTimerAction(new StaticDataTimerEventArgs(TimerAction.Stop));
            }
            catch (Exception ex)
            {
                ExceptionService.Handle(ex);
            }
        }
    }

    /// <summary>
    /// Provides the static data timer event arguments.
    /// </summary>
    internal class StaticDataTimerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the action to be taken on the static data timer.
        /// </summary>
        /// <value>The timer action.</value>
        public TimerAction TimerAction { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StaticDataTimerEventArgs"/> class.
        /// </summary>
        /// <param name="timerAction">The action to be taken on the static data timer.</param>
        public StaticDataTimerEventArgs(TimerAction timerAction)
        {
            TimerAction = timerAction;
        }
    }
}
