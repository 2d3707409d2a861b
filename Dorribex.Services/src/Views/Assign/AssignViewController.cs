/*
 * Fills the assign screen with teams and connected devices, and assigns an athlete as a device's
 * default user. Init creates a fresh model, starts the team load, rebuilds the device list and
 * subscribes so each later device list change rebuilds it again. Team loading is reported through
 * the view's OnLoadingTeamsStart and OnLoadingTeamsCompleted, and device rebuilds run on the
 * SynchronizationContext and end with NotifyDevicesLoaded.
 */
using System;
using System.Threading.Tasks;
using Dorribex.Services.Core;
using Dorribex.Services.Core.Manager;

namespace Dorribex.Services.Views.Assign
{
    public class AssignViewController : BaseViewController
    {
        IDeviceManager _deviceManager = null;

        #region Properties

        private AssignViewModel MyModel
        {
            get
            {
                return (AssignViewModel)View.Model;
            }
            set
            {
                View.Model = value;
            }
        }

        private AssignView MyView
        {
            get
            {
                return (AssignView)View;
            }
        }

        #endregion

        public AssignViewController(IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
        }

        public override void Init()
        {
            // The model must exist before LoadTeams and UpdateDeviceList, which both fill its
            // lists.
            MyModel = new AssignViewModel();
            LoadTeams();
            UpdateDeviceList();

            // subscribe for device updates
            _deviceManager.DeviceListChanged -= DeviceManagerDeviceListChanged;
            // Removing the handler first keeps a single subscription if Init runs again.
            _deviceManager.DeviceListChanged += DeviceManagerDeviceListChanged;
        }

        void DeviceManagerDeviceListChanged(object sender, EventArgs e)
        {
            UpdateDeviceList();
        }

        void UpdateDeviceList()
        {
            // The clear and refill run together as one posted callback on the context.
            SynchronizationContext.Post((s) =>
            {
                MyModel.Devices.Clear();
                var devices = _deviceManager.GetDevices();
                // Devices are ordered by serial number with string comparison, so "A10" sorts
                // before "A9". Disconnected devices are then skipped.
                devices.Sort(((d1, d2) =>
                {
                    return d1.SerialNumber.CompareTo(d2.SerialNumber);
                }));
                foreach (var device in devices)
                {
                    if (device.IsConnected)
                    {
                        var devVm = new DeviceViewModel();
                        devVm.Device = device;
                        // Each device view model gets the context so its own property updates are
                        // posted there too.
                        devVm.SynchronizationContext = SynchronizationContext;
                        MyModel.Devices.Add(devVm);
                    }
                }

                MyView.NotifyDevicesLoaded();
            }, null);
        }       

        public void LoadTeams()
        {
            // The shared lookup is reset and the team list cleared, so a reload starts empty.
            DataLookup.Instance.Reset();
            MyModel.Teams.Clear();
            MyView.OnLoadingTeamsStart();
            DataLookup.Instance.GetTeams((teams) =>
            {
                foreach (var team in teams)
                {
                    TeamViewModel teamVm = new TeamViewModel();
                    teamVm.Team = team;
                    MyModel.Teams.Add(teamVm);
                }
                // Null tells the view the load succeeded; the error callback passes the exception
                // instead.
                MyView.OnLoadingTeamsCompleted(null);
            }, (ex)=>
            {
                MyView.OnLoadingTeamsCompleted(ex);
            });
        }        

        public void AssignUser(AthleteViewModel athlete, DeviceViewModel device, Action<Exception> onComplete)
        {
            // onComplete runs inside the task, not through the SynchronizationContext. It gets
            // null on success or the thrown exception, once: it is called outside the try.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    _deviceManager.AssignDefaultUser(device.Device, (uint)athlete.User.id);
                }
                catch (Exception ex)
                {
                    onComplete(ex);
                    return;
                }
                onComplete(null);
            });
        }
    }
}
