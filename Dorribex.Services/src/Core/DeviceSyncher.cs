using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.Service;
using log4net;

namespace Dorribex.Services.Core
{
    /// <summary>
    /// Syncs one device's sessions with the server through SessionSyncher, one at a time, on a
    /// pool thread. Sessions wait in a queue; DeviceSyncStartEvent is raised when work on the
    /// queue starts and DeviceSyncDoneEvent when the queue is empty.
    /// Works for disconnected devices too: only the stored data files are uploaded.
    /// </summary>
    public class DeviceSyncher : IDisposable
    {
        protected static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ISessionRepository _repo;
        private readonly IService _service;
        private readonly DorribexDevice _device;

        private readonly object _lock = new object();
        // Each entry is a session and whether it was forced.
        private readonly List<Tuple<Session, bool>> _queue = new List<Tuple<Session, bool>>();
        private Session _currentSession;
        private SessionSyncher _currentSyncher;
        private bool _running;
        private bool _disposed;

        public event EventHandler<DeviceEventArgs> DeviceSyncStartEvent;
        public event EventHandler<DeviceEventArgs> DeviceSyncDoneEvent;

        public DeviceSyncher(ISessionRepository repo, IService service, DorribexDevice device)
        {
            _repo = repo;
            _service = service;
            _device = device;
        }

        public bool IsSynching
        {
            get { lock (_lock) { return _running; } }
        }

        /// <summary>
        /// True when at least one of the device's sessions can be synced.
        /// </summary>
        public bool CanSync()
        {
            return _device.Sessions.ToArray().Any(s => s.CanSync);
        }

        /// <summary>
        /// Queues every session of the device that can be synced.
        /// </summary>
        public void Sync()
        {
            foreach (Session session in _device.Sessions.ToArray().Where(s => s.CanSync))
            {
                SyncSession(session, false);
            }
        }

        /// <summary>
        /// Queues one session, unless it is already queued or syncing. Without force it is synced
        /// only if it can still sync when its turn comes.
        /// </summary>
        public void SyncSession(Session session, bool force)
        {
            lock (_lock)
            {
                if (_disposed || session == _currentSession || _queue.Any(q => q.Item1 == session))
                    return;
                _queue.Add(Tuple.Create(session, force));
                if (!_running)
                {
                    _running = true;
                    Task.Factory.StartNew(Run);
                }
            }
        }

        /// <summary>
        /// Cancels the session being synced and drops the queued ones.
        /// </summary>
        public void CancelSync()
        {
            lock (_lock)
            {
                _queue.Clear();
                if (_currentSyncher != null)
                    _currentSyncher.CancelSync();
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
            }
            CancelSync();
        }

        private void Run()
        {
            RaiseEvent(DeviceSyncStartEvent);
            while (true)
            {
                SessionSyncher syncher;
                lock (_lock)
                {
                    _currentSession = null;
                    _currentSyncher = null;
                    if (_queue.Count == 0)
                    {
                        _running = false;
                        break;
                    }
                    Tuple<Session, bool> next = _queue[0];
                    _queue.RemoveAt(0);
                    if (!next.Item2 && !next.Item1.CanSync)
                        continue;
                    _currentSession = next.Item1;
                    _currentSyncher = syncher = new SessionSyncher(_repo, _service, next.Item1);
                }
                try
                {
                    // Sync reports its own failures in the session's status.
                    syncher.Sync();
                }
                catch (Exception ex)
                {
                    Logger.ErrorFormat("{0}-Error while syncing a session. Exception : {1}", _device.SerialNumber, ex);
                }
            }
            RaiseEvent(DeviceSyncDoneEvent);
        }

        private void RaiseEvent(EventHandler<DeviceEventArgs> handler)
        {
            if (handler != null)
                handler(this, new DeviceEventArgs() { Device = _device });
        }
    }
}
