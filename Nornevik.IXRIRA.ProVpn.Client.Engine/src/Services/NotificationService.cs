/*
 * Passes the notification manager's update information and its change event through to callers.
 * The value is read from the manager on each access, and handlers are attached directly to the
 * manager's event.
 */
using Nornevik.IXRIRA.ProVpn.Client.Engine.Entities;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Managers;
using Nornevik.IXRIRA.ProVpn.Client.Engine.Services;
using Nornevik.Util;
using System;

namespace Nornevik.IXRIRA.ProVpn.Client.Engine.Services
{
    class NotificationService : INotificationService
    {
        readonly INotificationManager _notificationManager = null;

        public UpdateInfo UpdateInfo
        {
            get { return _notificationManager.UpdateInfo; }
        }

        public event EventHandler UpdateInfoChanged
        {
            add { _notificationManager.UpdateInfoChanged += value; }
            remove { _notificationManager.UpdateInfoChanged -= value; }
        }

        public NotificationService(INotificationManager notificationManager)
        {
            if (notificationManager == null)
            {
                // Error.ArgumentNull produces the exception thrown here; the manager must be
                // non-null because every member uses it unchecked.
                throw Error.ArgumentNull("notificationManager");
            }

            _notificationManager = notificationManager;
        }
    }
}
