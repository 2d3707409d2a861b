using System;
using System.Collections.Generic;

namespace Dorribex.Services.Core.NotificationCenter
{
    /// <summary>
    /// Delivers named notifications to the observers registered for that exact name. Observers run
    /// synchronously on the posting thread, in the order they were added. An observer may post or
    /// change registrations itself, because each post works on a copy of the list.
    /// </summary>
    public class NotificationCenter
    {
        private static readonly NotificationCenter _instance = new NotificationCenter();

        private readonly object _lock = new object();
        private readonly Dictionary<string, List<Action<Notification>>> _observers =
            new Dictionary<string, List<Action<Notification>>>();

        public static NotificationCenter Instance
        {
            get { return _instance; }
        }

        public void AddObserver(Action<Notification> observer, string name)
        {
            lock (_lock)
            {
                List<Action<Notification>> observers;
                if (!_observers.TryGetValue(name, out observers))
                {
                    observers = new List<Action<Notification>>();
                    _observers.Add(name, observers);
                }
                observers.Add(observer);
            }
        }

        /// <summary>
        /// Removes every registration of an equal delegate (same target and method) for the name.
        /// </summary>
        public void RemoveObserver(Action<Notification> observer, string name)
        {
            lock (_lock)
            {
                List<Action<Notification>> observers;
                if (_observers.TryGetValue(name, out observers))
                {
                    observers.RemoveAll(o => o == observer);
                }
            }
        }

        public void PostNotification(string name)
        {
            List<Action<Notification>> snapshot;
            lock (_lock)
            {
                List<Action<Notification>> observers;
                if (!_observers.TryGetValue(name, out observers))
                {
                    return;
                }
                snapshot = new List<Action<Notification>>(observers);
            }

            Notification notification = new Notification(name);
            foreach (Action<Notification> observer in snapshot)
            {
                observer(notification);
            }
        }
    }
}
