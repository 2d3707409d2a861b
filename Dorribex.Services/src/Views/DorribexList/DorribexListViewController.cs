/*
 * Keeps a BindingList of per-device row view models behind the device list view and refreshes it
 * from device manager and sign-out events. Init shows the loading circle, registers for sign-out
 * and attaches the storing, sync and progress handlers. It then queues the first list rebuild from
 * a worker task before subscribing to DeviceListChanged. Rebuilds and progress updates change the
 * list through SynchronizationContext. The detail, assign and empty-state controllers are created
 * on first access and get this controller's context; Uninit shuts them down, detaches the handlers
 * and drops the model.
 */
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.NotificationCenter;
using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Dorribex.Services.Views.DorribexDetail;
using Dorribex.Services.Core.Model;
using Dorribex.Services.About;
using System.Windows.Forms;
using Dorribex.Services.Properties;
using DorribexUsb;
using Dorribex.Services.Views.Assign;
using Dorribex.Services.Views.NoDorribexs;

namespace Dorribex.Services.Views.DorribexList
{
    /// <summary>
    /// Controller for Dorribex device list
    /// </summary>
    public class DorribexListViewController : BaseViewController
    {
        private IDeviceManager _deviceManager;
        private ICredentialManager _credMgr;

        private DorribexDetailViewController _detailController;
        private AssignViewController _assignController;
        private NoDorribexsViewController _noHxController;

        public DorribexDetailViewController DetailController
        {
            get
            {
                // Built on first read and reused afterwards. The controller gets the device and
                // credential managers, its view is wired back to it, and the context is copied at
                // that moment, so a context assigned to this controller later does not reach a
                // child that already exists.
                if (_detailController == null)
                {
                    _detailController = new DorribexDetailViewController(DeviceManager, _credMgr);
                    _detailController.View = new DorribexDetailView(_detailController);
                    _detailController.SynchronizationContext = SynchronizationContext;
                    // Of the three child controllers, only the detail one receives AppContext
                    // here.
                    _detailController.AppContext = AppContext;
                }
                return _detailController;
            }
        }

        public AssignViewController AssignController
        {
            get
            {
                if (_assignController == null)
                {
                    _assignController = new AssignViewController(DeviceManager);
                    _assignController.View = new AssignView(_assignController);
                    _assignController.SynchronizationContext = SynchronizationContext;
                }
                return _assignController;
            }
        }

        public NoDorribexsViewController NoHxController
        {
            get
            {
                if (_noHxController == null)
                {
                    _noHxController = new Views.NoDorribexs.NoDorribexsViewController(_credMgr);
                    _noHxController.View = new NoDorribexs.NoDorribexsView(_noHxController);
                    _noHxController.SynchronizationContext = SynchronizationContext;
                    // Unlike the detail and assign controllers, this one is initialised as soon as
                    // it is created, so the first read of NoHxController also runs its Init.
                    _noHxController.Init();
                }
                return _noHxController;
            }
        }

        public IDeviceManager DeviceManager
        {
            get { return _deviceManager; }
        }

        /// <summary>
        /// Casts View.Model on every read, so it yields null once Uninit has cleared the model and
        /// fails if Model holds any other type.
        /// </summary>
        private BindingList<DorribexViewModel> MyModel { get { return (BindingList<DorribexViewModel>)View.Model; } }
        private DorribexListView MyView { get { return (DorribexListView)View; } }

        public DorribexListViewController(IDeviceManager mgr, ICredentialManager credMgr)
        {
            _deviceManager = mgr;
            _credMgr = credMgr;
        }
        private AutoResetEvent _signal = new AutoResetEvent(false);
        public override void Init()        
        {
            MyView.ShowLoadingCircle();
            NotificationCenter.Instance.AddObserver(OnSignOut, NotificationNameConstants.SignOut);

            // Each handler is removed before it is added, so running Init again leaves one
            // subscription per handler instead of two.
            _deviceManager.DeviceStoringStarted -= DeviceManagerEvents;
            _deviceManager.DeviceStoringCompleted -= DeviceManagerEvents;
            _deviceManager.DeviceSyncStarted -= DeviceManagerEvents;
            _deviceManager.DeviceSyncCompleted -= DeviceManagerEvents;
            _deviceManager.UpdateDeviceEvent -= DeviceManagerUpdatingDeviceEvent;

            _deviceManager.DeviceStoringStarted += DeviceManagerEvents;
            _deviceManager.DeviceStoringCompleted += DeviceManagerEvents;
            _deviceManager.DeviceSyncStarted += DeviceManagerEvents;
            _deviceManager.DeviceSyncCompleted += DeviceManagerEvents;
            _deviceManager.UpdateDeviceEvent += DeviceManagerUpdatingDeviceEvent;

           // The worker task only queues the rebuild, since UpdateDeviceList posts its work to the
           // context. DeviceListChanged is subscribed after that, so the first rebuild is already
           // queued before any change event can queue another.
           Task.Factory.StartNew(() =>
           {
               UpdateDeviceList();

               _deviceManager.DeviceListChanged += DeviceManagerDeviceListChanged;
           });
        }

        /// <summary>
        /// Shared by all four storing and sync start/complete events; the event data is ignored and
        /// only the sync button is toggled.
        /// </summary>
        private void DeviceManagerEvents(object sender, DeviceEventArgs e)
        {
            MyView.ToggleSyncButton();
        }

        public override void Uninit()
        {
            NotificationCenter.Instance.RemoveObserver(OnSignOut, NotificationNameConstants.SignOut);

            _deviceManager.DeviceStoringStarted -= DeviceManagerEvents;
            _deviceManager.DeviceStoringCompleted -= DeviceManagerEvents;
            _deviceManager.DeviceSyncStarted -= DeviceManagerEvents;
            _deviceManager.DeviceSyncCompleted -= DeviceManagerEvents;
            _deviceManager.UpdateDeviceEvent -= DeviceManagerUpdatingDeviceEvent;

            // The model is dropped before DeviceListChanged is detached. UpdateDeviceList creates
            // a new list when Model is null, so a rebuild posted before this point can still
            // refill the view.
            View.Model = null;
            NotifyViewModelUpdated();
            _deviceManager.DeviceListChanged -= DeviceManagerDeviceListChanged;

            // The fields are checked instead of the properties, because reading a property would
            // create a child controller just to uninitialise it.
            if (_detailController != null)
            {
                _detailController.Uninit();
            }

            if (_assignController != null)
            {
                _assignController.Uninit();
            }

            if (_noHxController != null)
            {
                _noHxController.Uninit();
            }
        }

        private void OnSignOut(Notification notification)
        {
            // An empty list rather than null is set, so the progress handler and
            // SessionsAreAllSynced still find a list after sign-out.
            View.Model = new BindingList<DorribexViewModel>();           
            NotifyViewModelUpdated();
        }     

        private void DeviceManagerDeviceListChanged(object sender, EventArgs e)
        {
            UpdateDeviceList();
        }

        /// <summary>
        /// The event comes from the flashing thread, so the rows are read on the UI thread, where
        /// refreshes clear and refill them. The row is matched by DeviceLocation, and only the
        /// first match is updated. The RecoverPercentage setter posts the Status refresh itself.
        /// </summary>
        private void DeviceManagerUpdatingDeviceEvent(object sender, UpdateEventAgrs e)
        {
            SynchronizationContext.Post(s =>
            {
                if (MyModel != null)
                {
                    foreach (DorribexViewModel vm in MyModel)
                    {
                        if (vm.Device.DeviceLocation.Equals(e.Device.DeviceLocation))
                        {
                            Logger.DebugFormat("Recovering {0}%", e.Percentage);
                            vm.RecoverPercentage = e.Percentage;
                            break;
                        }
                    }
                }
            }, null);
        }

        private void UpdateDeviceList()
        {
            // Runs on the context: the list is created if missing and is always cleared first.
            // When signed out, the loading circle is hidden and the no-device view is shown
            // without a model notification. When signed in, one row is added per device from
            // GetDevices, and the view is notified once after all the adds.
            SynchronizationContext.Post(s =>
            {
                if (View.Model == null)
                {
                    View.Model = new BindingList<DorribexViewModel>();
                }
                MyModel.Clear();

                if (!_credMgr.IsUserSignedIn())
                {
                    MyView.HideLoadingCircle();
                    MyView.ShowNoDorribex();
                }
                else
                {
                    foreach (var device in _deviceManager.GetDevices())
                    {
                        var viewModel = BuildViewModel(device);
                        MyModel.Add(viewModel);
                    }
                    NotifyViewModelUpdated();
                }
            }, null);
        }

        private bool IsCurrentShowingDetail()
        {
            return MyView.IsCurrentShowingDetail();
        }

        private bool IsCurrentlyShowingAssign()
        {
            return MyView.IsCurrentlyShowingAssign();
        }

        private DorribexViewModel BuildViewModel(DorribexDevice device)
        {
            var viewModel = new DorribexViewModel();
            // The context is set before Device, because the Device setter copies it into each
            // session view model it builds, and its event handlers post through it.
            viewModel.SynchronizationContext = SynchronizationContext;
            viewModel.Device = device;

            return viewModel;
        }

        public void Ping(DorribexDevice device)
        {
            _deviceManager.IdentifyDevice(device);
        }

        public bool IsDeviceSynching(DorribexDevice device)
        {
            return _deviceManager.IsDeviceSynching(device);
        }

        public bool IsDeviceStoring(DorribexDevice device)
        {
            return _deviceManager.IsStoringSessionForDevice(device);
        }

        public bool CanSyncOne()
        {
            return _deviceManager.CanSyncOne();
        }

        public void SyncAll()
        {
            _deviceManager.SyncAllDevices();
        }

        public void Cancel()
        {
            _deviceManager.CancelAll();
        }

        public bool IsSynching()
        {
            return _deviceManager.IsSynching();
        }

        public bool IsStoring()
        {
            return _deviceManager.IsStoringSessions();
        }

        public bool SessionsAreAllSynced()
        {
            // A device counts as synced only when every session has one of the four final statuses
            // that SessionsInfo also counts. For example, 2 of 3 sessions Completed gives 2 != 3
            // and returns false at once. No rows, or rows without sessions, give true. MyModel
            // must not be null, which it is after Uninit.
            foreach (DorribexViewModel vm in MyModel)
            {
                int syncCount = 0;
                foreach (SessionViewModel session in vm.Sessions)
                {
                    var sessionModel = session.Session;

                    if (sessionModel.SyncStatus == ESessionSyncStatus.Completed
                    || sessionModel.SyncStatus == ESessionSyncStatus.ServerDeleted 
                    || sessionModel.SyncStatus == ESessionSyncStatus.ServerError 
                    || sessionModel.SyncStatus == ESessionSyncStatus.ServerOverlap)
                    {
                        syncCount++;
                    }
                }

                if (syncCount != vm.Sessions.Count)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
