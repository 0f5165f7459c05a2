/*
 * Exposes an Initialize call and an event carrying StaticDataTimerEventArgs for static-data timer
 * actions.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    internal interface ITimerNotifierProvider
    {
        void Initialize();

        event EventHandler<StaticDataTimerEventArgs> StaticDataTimerAction;
    }
}
