/*
 * Signals when a single state is entered and when it is exited.
 */
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine
{
    public interface IStateTransitionNotifier
    {
        event EventHandler Entered;

        event EventHandler Exited;
    }
}
