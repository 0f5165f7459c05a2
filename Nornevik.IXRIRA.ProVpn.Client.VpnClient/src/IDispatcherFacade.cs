/*
 * Abstracts running delegates on a dispatcher, with or without an argument.
 */
using System;


namespace Nornevik.IXRIRA.ProVpn.Client.VpnClient
{
    public interface IDispatcherFacade
    {
        void Invoke(Action action);

        void Invoke(Action<object> action, object args);
    }
}
