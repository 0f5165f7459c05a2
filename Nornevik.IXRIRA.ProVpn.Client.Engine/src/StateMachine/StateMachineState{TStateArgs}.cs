/*
 * Adds typed arguments and per-entry cancellation to a state. Enter checks and stores the
 * arguments, logs, raises Entered and then runs the subclass's OnEnter. Exit cancels the token
 * source, runs OnExit, logs, raises Exited, disposes the source and clears the arguments.
 * Subclasses supply OnEnter and OnExit, and they read Args and CancellationTokenSource between the
 * two.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Args;
using Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine.Events;
using Nornevik.Ixrira.Vpn.Client.Messages;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.StateMachine
{
    abstract class StateMachineState<TStateArgs> : StateMachineState where TStateArgs : StateMachineStateArgs
    {
        CancellationTokenSource _cancellationTokenSource = null;

        protected TStateArgs Args
        {
            get;
            private set;
        }

        /// <summary>
        /// Created lazily on first read, so a state that never asks for a token allocates none;
        /// after Exit sets the field to null, the next read makes a fresh source.
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource
        {
            get
            {
                if (_cancellationTokenSource == null)
                {
                    _cancellationTokenSource = new CancellationTokenSource();
                }

                return _cancellationTokenSource;
            }
        }

        protected StateMachineState(IManagerProvider managerProvider)
            : base(managerProvider)
        {
        }

        public sealed override async Task<StateMachineStateTransition> Enter(StateMachineStateArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // A null from the as-cast means the args are of another args type meant for a
            // different state, and such args are rejected rather than entered with.
            var argsOfT = args as TStateArgs;

            if (argsOfT == null)
            {
                throw new ArgumentException(String.Format("Passed instance is not type of {0}.", typeof(TStateArgs).Name));
            }

            Args = argsOfT;

            var typeName = GetType().Name;

            MessageService.Log("ENG.SM.000001", typeName);

            OnEntered(EventArgs.Empty);

            return await OnEnter();
        }

        public sealed override void Exit()
        {
            var typeName = GetType().Name;
            // Cancelling before OnExit lets work started in OnEnter see the token cancelled while
            // the state is being left.
            _cancellationTokenSource?.Cancel();
            OnExit();
            MessageService.Log("ENG.SM.000002", typeName);
            OnExited(EventArgs.Empty);
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;
            Args = default(TStateArgs);
        }

        protected abstract Task<StateMachineStateTransition> OnEnter();

        protected abstract void OnExit();
    }


}
