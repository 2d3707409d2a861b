using System;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Views.DorribexList;

namespace Dorribex.Services.Views.DorribexDetail
{
    /// <summary>
    /// Controller of one Dorribex's detail screen: its information, its sessions and the device
    /// actions (sync, cancel, erase, reset, and sync, force sync or re-decode of a session).
    /// Controller is part of the MVC UI design pattern
    /// </summary>
    public class DorribexDetailViewController : BaseViewController
    {
        private IDeviceManager _deviceManager;
        private ICredentialManager _credMgr;
        private DorribexViewModel _model;

        public DorribexDetailViewController(IDeviceManager deviceManager, ICredentialManager credMgr)
        {
            _deviceManager = deviceManager;
            _credMgr = credMgr;
        }

        /// <summary>
        /// Set by erase and reset, which drop the device's USB link, and cleared once Init gets the
        /// device connected again. Until then the list keeps the current detail in place.
        /// </summary>
        public bool HaveToWaitToReconnect { get; private set; }

        private DorribexDetailView MyView { get { return (DorribexDetailView)View; } }

        private DorribexDevice Device { get { return _model != null ? _model.Device : null; } }

        /// <summary>
        /// Called again on every list refresh, each time with a new view model. The view detaches
        /// from the previous one and binds the new one. A null device (the shown one left the list)
        /// empties the screen but leaves the last model in View.Model, so the list can still look
        /// its serial up.
        /// </summary>
        public void Init(DorribexViewModel device)
        {
            if (device != null)
            {
                View.Model = device;
                if (device.Connected)
                {
                    HaveToWaitToReconnect = false;
                }
            }
            _model = device;

            // Removed before added, so a repeated Init leaves one subscription per event.
            UnsubscribeDeviceEvents();
            _deviceManager.DeviceStoringStarted += DeviceManagerEvents;
            _deviceManager.DeviceStoringCompleted += DeviceManagerEvents;
            _deviceManager.DeviceSyncStarted += DeviceManagerEvents;
            _deviceManager.DeviceSyncCompleted += DeviceManagerEvents;

            MyView.Bind(device);
        }

        /// <summary>
        /// Works without a prior Init: it runs on every return to the list.
        /// </summary>
        public override void Uninit()
        {
            UnsubscribeDeviceEvents();
            _model = null;
            MyView.Bind(null);
        }

        private void UnsubscribeDeviceEvents()
        {
            _deviceManager.DeviceStoringStarted -= DeviceManagerEvents;
            _deviceManager.DeviceStoringCompleted -= DeviceManagerEvents;
            _deviceManager.DeviceSyncStarted -= DeviceManagerEvents;
            _deviceManager.DeviceSyncCompleted -= DeviceManagerEvents;
        }

        /// <summary>
        /// The storing and sync events only re-evaluate the sync button, on the UI thread.
        /// </summary>
        private void DeviceManagerEvents(object sender, DeviceEventArgs e)
        {
            SynchronizationContext.Post(s => MyView.UpdateSyncButton(), null);
        }

        /// <summary>
        /// Synchers are disposed on sign-out (and CanSync throws without one), so a signed-out user
        /// cannot sync.
        /// </summary>
        public bool CanSync()
        {
            return Device != null && _credMgr.IsUserSignedIn() && _deviceManager.CanSync(Device);
        }

        public bool IsSynchingOrStoring()
        {
            return Device != null
                && (_deviceManager.IsDeviceSynching(Device) || _deviceManager.IsStoringSessionForDevice(Device));
        }

        public void Sync(Action<Exception> onError)
        {
            Run(d => _deviceManager.SyncDevice(d), onError);
        }

        public void CancelSync(Action<Exception> onError)
        {
            Run(d =>
            {
                _deviceManager.CancelSync(d);
                _deviceManager.CancelStoring(d);
            }, onError);
        }

        public void Erase(Action<Exception> onError)
        {
            HaveToWaitToReconnect = true;
            Run(d => _deviceManager.EraseDevice(d), onError);
        }

        public void Reset(Action<Exception> onError)
        {
            HaveToWaitToReconnect = true;
            Run(d => _deviceManager.ResetDevice(d), onError);
        }

        public void SyncSession(Session session, Action<Exception> onError)
        {
            Run(d => _deviceManager.SyncSession(d, session), onError);
        }

        public void ForceSyncSession(Session session, Action<Exception> onError)
        {
            Run(d => _deviceManager.ForceSyncSession(d, session), onError);
        }

        public void ReDecode(Session session, Action<Exception> onError)
        {
            Run(d => _deviceManager.ReDecode(d, session), onError);
        }

        /// <summary>
        /// Device commands may block (USB, network time), so they run off the UI thread. onError
        /// gets any exception where the call started, on the UI thread.
        /// </summary>
        private void Run(Action<DorribexDevice> action, Action<Exception> onError)
        {
            var device = Device;
            if (device == null)
            {
                return;
            }
            ExecuteInBackground(() => action(device), null, onError);
        }
    }
}
