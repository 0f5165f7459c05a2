/*
 * Runs each engine dispatch on EntryPoint's single-threaded midlayer task factory and blocks the
 * caller until the action has finished.
 */
using System;
using Nornevik.Util;

namespace Nornevik.IXRIRA.ProVpn.Client.Midlayer
{
    /// <summary>
    /// Implementation of <see cref="IDispatcher"/> interface.
    /// </summary>
    public class Dispatcher : IDispatcher
    {
        void IDispatcher.Invoke(Action action)
        {
            EntryPoint.MidlayerTaskFactory.StartNew(() => action()).Wait();
        }

        /// <summary>
        /// Passes args to the action unchanged; the explicit interface overload takes no argument.
        /// </summary>
        public void Invoke(Action<object> action, object args)
        {
            EntryPoint.MidlayerTaskFactory.StartNew(() => action(args)).Wait();
        }
    }
}
