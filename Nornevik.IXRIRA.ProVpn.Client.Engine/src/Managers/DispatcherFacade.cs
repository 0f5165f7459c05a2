/*
 * Wraps an IDispatcher behind IDispatcherFacade and adds argument checks before each call is
 * forwarded to the inner dispatcher.
 */
using System;
using Nornevik.IXRIRA.ProVpn.Client.VpnClient;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Managers
{
    internal class DispatcherFacade : IDispatcherFacade
    {
        private readonly IDispatcher _dispatcher;

        public DispatcherFacade(IDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw Error.ArgumentNull(nameof(dispatcher));
            }

            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Unlike a plain delegate call, a null args object is rejected here as well, so callers
        /// with no data must use the parameterless overload.
        /// </summary>
        public void Invoke(Action<object> action, object args)
        {
            if (action == null)
            {
                throw Error.ArgumentNull(nameof(action));
            }

            if (args == null)
            {
                throw Error.ArgumentNull(nameof(args));
            }

            _dispatcher.Invoke(action, args);
        }

        /// <summary>
        /// Checks only the action, then forwards it unchanged.
        /// </summary>
        public void Invoke(Action action)
        {
            if (action == null)
            {
                throw Error.ArgumentNull(nameof(action));
            }

            _dispatcher.Invoke(action);
        }
    }
}
