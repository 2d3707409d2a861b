/*
 * Keeps a dictionary of Dorribex devices keyed by serial number, merging sessions stored on disk
 * with devices currently attached over USB, and coordinates per-device session storing, syncing,
 * battery polling and device commands. After sign-in, the first list update loads sessions from
 * the repository on a background task and groups them by device serial. Later updates, triggered
 * by connection events or sign-in, re-examine attached devices synchronously under a lock.
 * Attached CDC devices are queried once per connection and then stored from, while non-CDC devices
 * are kept as boot-loader entries that a later CDC device at the same location replaces. Each
 * listed device gets a DeviceSyncher, at most one SessionsStorer runs per serial, and their
 * progress is relayed through the manager's events; sign-out or Uninit clears the list so the next
 * sign-in reloads from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dorribex.Services.Core.Model;
using DorribexUsb;
using System.Net;
using Dorribex.Services.Core.NotificationCenter;
using Dorribex.Services.Views;
using Dorribex.Services.Core.Service;
using Timer = System.Timers.Timer;
using System.Diagnostics;
using System.Reflection;
using log4net;
using Dorribex.Services.Core.EF;
using DorribexUsb.FirmwareUpdate;
namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// Carries the device that a storing or sync event refers to. The manager creates a new
    /// instance for storing events and passes the syncher's own instance on unchanged for sync
    /// events.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public DorribexDevice Device
        {
            get; set; 
        }
    }
    public class DeviceManager : IDeviceManager
    {
        protected static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Raised at the end of every list update, whether or not an entry changed, on whichever
        /// thread ran the update: the background load task or the caller.
        /// </summary>
        public event EventHandler DeviceListChanged;
        public event EventHandler<DeviceEventArgs> DeviceStoringStarted;
        /// <summary>
        /// Raised for every storer outcome (finished, cancelled or failed), so listeners get one
        /// completion for each DeviceStoringStarted.
        /// </summary>
        public event EventHandler<DeviceEventArgs> DeviceStoringCompleted;
        public event EventHandler<DeviceEventArgs> DeviceSyncStarted;
        public event EventHandler<DeviceEventArgs> DeviceSyncCompleted;
        /// <summary>
        /// Carries flashing progress from FlashFirmware's callback: the device, a progress value
        /// and a description.
        /// </summary>
        public event EventHandler<UpdateEventAgrs> UpdateDeviceEvent;

        private readonly ICredentialManager _credMgr;
        private readonly IService _service;
        private readonly IPreferencesManager _prefMgr;

        /// <summary>
        /// Known devices by serial. It is null until the first update after sign-in, again after
        /// sign-out or Uninit, and after a failed load. During the background load it is already an
        /// empty dictionary that is filled only when loading ends.
        /// </summary>
        private Dictionary<string, DorribexDevice> _dorribexs;
        /// <summary>
        /// Source of the attached USB devices and of the connection events that rerun the update.
        /// </summary>
        private readonly DorribexDeviceManager _hxDeviceMgr;

        private const int SessionsStatusUpdateInterval = 60000;
        /// <summary>
        /// Battery polling period in milliseconds: 120000 ms gives two minutes between rounds.
        /// </summary>
        private const int BatteryLevelUpdateInterval = 120000;

        /// <summary>
        /// At most one storer per serial. An entry lives from the start of storing until one of its
        /// three callbacks removes it.
        /// </summary>
        private readonly Dictionary<string, SessionsStorer> _storers = new Dictionary<string, SessionsStorer>();

        /// <summary>
        /// One syncher per serial ever listed. Entries are added in UpdateDeviceListInternal and
        /// removed only on sign-out or Uninit.
        /// </summary>
        private readonly Dictionary<string, DeviceSyncher> _synchers = new Dictionary<string, DeviceSyncher>();

        private Timer _batteryLevelTimer;
        /// <summary>
        /// Stays true for the whole background load, which is how later callers know to wait on
        /// _updateTask instead of starting a second load.
        /// </summary>
        private bool _isUpdatingDeviceList;
        private readonly object _updateLock = new object();

        /// <summary>
        /// Set only while the background load runs, so UpdateDeviceListInternal refreshes the
        /// statuses of disconnected entries only then.
        /// </summary>
        private bool _loadingDeviceListFromDB;
        /// <summary>
        /// The most recent background load, which UpdateDeviceList waits on while the flag above is
        /// set.
        /// </summary>
        private Task _updateTask;

        /// <summary>
        /// Only stores the dependencies. Nothing is loaded or subscribed until Init.
        /// </summary>
        public DeviceManager(IService service, ICredentialManager credMgr, IPreferencesManager prefMgr) 
        {
            _hxDeviceMgr = new DorribexDeviceManager();
            _credMgr = credMgr;
            _service = service;
            _prefMgr = prefMgr;
        }

        /// <summary>
        /// The first update does anything only if a user is signed in; otherwise the list stays
        /// null until a later update runs after sign-in. onError receives a 401 from the user
        /// lookup or any exception from the background load.
        /// </summary>
        public void Init(Action<Exception> onError)
        {
            _isUpdatingDeviceList = false;
            UpdateDeviceList(onError);
            // The subscription happens after the first update has started. From then on, every
            // connect or disconnect reruns the update.
            _hxDeviceMgr.DeviceConnectionEvent += HxDeviceMgrDeviceConnectionEvent;
            _hxDeviceMgr.Init();
            NotificationCenter.NotificationCenter.Instance.AddObserver(OnSignIn, NotificationNameConstants.SignIn);
            NotificationCenter.NotificationCenter.Instance.AddObserver(OnSignOut, NotificationNameConstants.SignOut);
        }

        /// <summary>
        /// Reverses Init. Unlike sign-out, it does not cancel running storers or syncs.
        /// </summary>
        public void Uninit()
        {
            _hxDeviceMgr.DeviceConnectionEvent -= HxDeviceMgrDeviceConnectionEvent;
            _hxDeviceMgr.Uninit();
            NotificationCenter.NotificationCenter.Instance.RemoveObserver(OnSignIn, NotificationNameConstants.SignIn);
            NotificationCenter.NotificationCenter.Instance.RemoveObserver(OnSignOut, NotificationNameConstants.SignOut);
            StopBatteryLevelTimer();
            if (_dorribexs != null)
            {
                _dorribexs.Clear();
                _dorribexs = null;
            }
            foreach (var syncher in _synchers.Values)
            {
                syncher.Dispose();
            }
            _synchers.Clear();
        }

        /// <summary>
        /// No callback is passed, so errors from this load only reach the log.
        /// </summary>
        private void OnSignIn(Notification notification)
        {
            UpdateDeviceList(null);
        }
        /// <summary>
        /// Running syncs and stores are cancelled before the list is dropped. Setting the list to
        /// null makes the next sign-in reload sessions from disk.
        /// </summary>
        private void OnSignOut(Notification notification)
        {
            StopBatteryLevelTimer();
            CancelAll();
            if (_dorribexs != null)
            {
                _dorribexs.Clear();
                _dorribexs = null;
            }
            foreach (var syncher in _synchers.Values)
            {
                syncher.Dispose();
            }
            _synchers.Clear();
        }

        /// <summary>
        /// Takes one of three paths. With no list yet, it starts a background load from disk. With
        /// a list and no update running, it refreshes attached devices synchronously. With an
        /// update running, it waits for the load task and then retries.
        /// </summary>
        private void UpdateDeviceList(Action<Exception> onError)
        {
            if(!_credMgr.IsUserSignedIn())
            {
                Logger.InfoFormat("No user signed in, leaving");
                return;
            }
            // Updates run one at a time: a call from another thread waits here until the running
            // one is over, and the background load below is waited for inside the lock.
            lock (_updateLock)
            {
                if (_isUpdatingDeviceList == false)
                {
                    _isUpdatingDeviceList = true;
                    // A null list means nothing has been loaded since sign-in, or the last load
                    // failed, so sessions are read from disk first.
                    if (_dorribexs == null)
                    {
                        // The empty dictionary is published at once, so readers see no devices
                        // until the load copies temp in; building in temp keeps half-made entries
                        // out of view.
                        _dorribexs = new Dictionary<string, DorribexDevice>();
                        var temp = new Dictionary<string, DorribexDevice>();
                        _updateTask = Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                _loadingDeviceListFromDB = true;
                                var repo = new SessionFileRepository();
                                var allSessions = repo.GetAllSessions();
                                // FindUserById answers through a callback. The signal turns each
                                // lookup into a blocking call on this task thread, handling one
                                // session at a time.
                                var signal = new AutoResetEvent(false);
                                Exception unauthorizedEx = null;
                                foreach (var session in allSessions)
                                {
                                    User foundUser = null;
                                    Exception foundUserEx = null;
                                    DataLookup.Instance.FindUserById((uint) session.userId, (user, ex) =>
                                    {
                                        foundUserEx = ex;
                                        foundUser = user;
                                        signal.Set();
                                    });
                                    signal.WaitOne();
                                    if (foundUserEx != null && foundUserEx.InnerException is WebException)
                                    {
                                        // A failure with no HTTP answer (no connection) has no response.
                                        var response = ((WebException) foundUserEx.InnerException).Response as HttpWebResponse;
                                        if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                                        {
                                            // A 401 stops the whole load. Remaining sessions are
                                            // skipped, devices built so far are still listed, and
                                            // onError receives this exception at the end.
                                            unauthorizedEx = foundUserEx;
                                            break;
                                        }
                                    }
                                    // A session is kept if its user was found, or if users are not
                                    // loaded yet so the owner cannot be ruled out. With users
                                    // loaded and no user found, the session is dropped. Example:
                                    // sessions for serials A, A and B with known users give temp
                                    // {A: 2 sessions, B: 1}.
                                    if (foundUser != null || (foundUser == null && !DataLookup.Instance.AreUsersLoaded()))
                                    {
                                        DorribexDevice device;
                                        temp.TryGetValue(session.deviceSerial, out device);
                                        if (device == null)
                                        {
                                            // Entries built from disk start disconnected with an
                                            // empty location. The HID pass in
                                            // UpdateDeviceListInternal skips empty locations, so
                                            // it never matches these entries.
                                            device = new DorribexDevice()
                                            {
                                                SerialNumber = session.deviceSerial,
                                                IsConnected = false,
                                                DeviceLocation = string.Empty
                                            };
                                            temp.Add(device.SerialNumber, device);
                                        }
                                        device.AddSession(session);
                                    }
                                }
                                // Statuses are refreshed from the service before the entries
                                // become visible in _dorribexs.
                                var sessionStatusInqurier = new SessionStatusInquirer(_service, repo);
                                foreach (var device in temp.Values)
                                {
                                    sessionStatusInqurier.UpdateSessionStatus(device.Sessions);
                                }
                                foreach (var item in temp)
                                {
                                    _dorribexs.Add(item.Key, item.Value);
                                }
                                // This runs on the task thread without holding _updateLock. The
                                // flag stays true meanwhile, so other updates wait for the task.
                                UpdateDeviceListInternal();
                                _isUpdatingDeviceList = false;
                                _loadingDeviceListFromDB = false;
                                // Other lookup failures do not reach onError; they only decide
                                // whether a session is kept, by the rule above.
                                if (onError != null && unauthorizedEx != null)
                                {
                                    onError(unauthorizedEx);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.ErrorFormat("Error in UpdateDeviceList. Exception : {0}",ex);
                                // Clearing the list makes the next update retry the load from
                                // disk.
                                _dorribexs = null;
                                _isUpdatingDeviceList = false;
                                _loadingDeviceListFromDB = false;
                                if (onError != null)
                                {
                                    onError(ex);
                                }
                            }
                        });
                    } else
                    {
                        // On the synchronous path errors are only logged. The finally block resets
                        // the flag, so later updates are not sent to wait on a finished task.
                        try
                        {
                            try
                            {
                                UpdateDeviceListInternal();
                            }catch(Exception ex)
                            {
                                Logger.ErrorFormat("Error in UpdateDeviceListInternal. Ex: {0}",ex);
                            }
                        }
                        finally
                        {
                            _isUpdatingDeviceList = false;
                        }
                    }
                }
                else
                {
                    // The lock is reentrant, so the retry on the same thread takes it again. The
                    // task clears the flag on both success and failure, so the retry either
                    // refreshes synchronously or, after a failed load, starts a new load.
                    _updateTask.Wait();
                    UpdateDeviceList(null);
                }
            }
        }

        /// <summary>
        /// Reconciles the entries with the attached devices in four passes: mark absent CDC devices
        /// disconnected, set up newly connected CDC devices, attach non-CDC devices as boot-loader
        /// entries, and add synchers. It then notifies listeners and starts or stops polling.
        /// _dorribexs must not be null here.
        /// </summary>
        private void UpdateDeviceListInternal()
        {
            // CDC devices are handled as running devices matched by serial. The rest are handled
            // further down as boot-loader (IsInBSL) entries matched by location.
            var hxUsbDevices = _hxDeviceMgr.GetAllDevices().Where(hx => hx.IsCDC).ToList();
            var hxHidDevices = _hxDeviceMgr.GetAllDevices().Where(hx => !hx.IsCDC).ToList();

            Logger.InfoFormat("UpdateDeviceListInternal. USB count: {0}",_dorribexs.Count);
            Logger.InfoFormat("HID Count = {0}",hxHidDevices.Count());
            Logger.InfoFormat("CDC Count = {0}",hxUsbDevices.Count());
            // An entry whose serial is not among the CDC devices keeps its location and sessions
            // but loses its USB handle. Device commands on it throw until it returns.
            foreach (var device in _dorribexs.Values)
            {
                var usbDevice = hxUsbDevices.Find(hx => hx.Serial.Equals(device.SerialNumber));
                if (usbDevice == null)
                {
                    device.IsConnected = false;
                    device.UsbDevice = null;
                }
            }
            foreach (var usbDevice in hxUsbDevices)
            {
                DorribexDevice device;
                _dorribexs.TryGetValue(usbDevice.Serial, out device);
                // Only new or disconnected entries are queried, so an attached device is read and
                // stored from once per connection, not on every update.
                if (device == null || (device != null && !device.IsConnected))
                {
                    var commandExecutor = new DorribexDeviceCommandExecutor(usbDevice);
                    DorribexDeviceGeneralInformation generalInfo;
                    // Each query failure is logged and leaves its field null. One failing command
                    // therefore does not stop the other queries or the registration of the device.
                    try
                    {
                        generalInfo = commandExecutor.GetGeneralInformation();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("({0})-Error in getting general information on device. Exception : {1}",usbDevice.Serial, ex);
                        generalInfo = null;
                    }

                    uint? batteryLevel;
                    try
                    {
                        batteryLevel = commandExecutor.GetBatteryLevel();
                    }
                    catch (Exception ex)
                    {
                        
                        Logger.ErrorFormat("({0})-Error in getting battery level on device. Exception : {1}",usbDevice.Serial, ex);
                        batteryLevel = null;
                    }

                    uint? userId;
                    try
                    {
                        userId = commandExecutor.GetDefaultUser();
                        Logger.InfoFormat("({0})-User on device => {1}",usbDevice.Serial,userId);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("({0})-Error in get default user on device. Exception : {1}",usbDevice.Serial,ex);
                        userId = null;
                    }

                    //date
                    try
                    {
                        var dorribexDate = commandExecutor.GetClock();
                        Logger.InfoFormat("({0})-Clock on device => {1}",usbDevice.Serial,dorribexDate);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorFormat("({0})-Error in get clock on device. Exception : {1}",usbDevice.Serial,ex);
                    }

                    // The clock is set on a separate task so the update does not wait for the
                    // network date. That task shares this command executor, and its failures are
                    // only logged.
                    Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                // syncing the dorribex date
                                var date = Utility.GetNetworkDate(_prefMgr);
                                var gmtDate = date.ToUniversalTime();
                                Logger.InfoFormat("Setting clock on dorribex [{0}] to => [UTC:{1}]",usbDevice.Serial,gmtDate);
                                commandExecutor.SetClock(DorribexUsb.Utility.GetDorribexTimeFromUtcDateTime(gmtDate));
                            }
                            catch (Exception ex)
                            {
                                Logger.ErrorFormat("({0})-Error in setting clock on device. Exception : {1}",usbDevice.Serial,(ex));
                            }
                        }
                        );

                    // A serial not seen among the stored sessions gets a new entry here.
                    if (device == null)
                    {
                        device = new DorribexDevice()
                        {
                            SerialNumber = usbDevice.Serial
                        };
                        _dorribexs.Add(usbDevice.Serial, device);
                    }
                    device.IsConnected = true;
                    device.UsbDevice = usbDevice;
                    device.Info = generalInfo;
                    device.BatteryLevel = batteryLevel;
                    device.DefaultUserId = userId;
                    device.DeviceLocation = usbDevice.DeviceLocation;

                    // StoreSessionForDevice is called on every new connection. The two preferences
                    // only set StorePages and SyncAfterStoring on the storer.
                    var autoSync = _prefMgr.GetAutoSync();
                    var storePages = _prefMgr.GetAutoStore();
                    //auto-store sessions from device
                    StoreSessionForDevice(device,storePages,autoSync);

                    // Placeholders are collected first and removed after the loop, because
                    // removing from a Dictionary while enumerating its Values throws. A
                    // placeholder is a boot-loader entry at this device's location under another
                    // serial. Example: entry Y, made for a HID device at location L, is dropped
                    // when CDC device X appears at L.
                    var placeholders = new List<DorribexDevice>();
                    foreach (var item in _dorribexs.Values)
                    {
                        
                        if (item.DeviceLocation.Equals(usbDevice.DeviceLocation) && !item.SerialNumber.Equals(usbDevice.Serial) && item.IsInBSL) 
                        {
                            placeholders.Add(item);
                        }
                    }
                    // The entry's own flag is cleared whether or not the HID pass had marked it.
                    device.IsInBSL = false;
                    foreach (var placeholder in placeholders)
                    {
                        _dorribexs.Remove(placeholder.SerialNumber);
                    }
                }   
            }
           
            // A HID device is matched by location, not serial, taking the first entry with the
            // same non-empty location. Example: device X at location L shows up as a HID device.
            // Entry X kept L when it was marked disconnected above, so it is only flagged IsInBSL.
            foreach (var hidDevice in hxHidDevices)
            {
                DorribexDevice device = null;
                foreach (var item in _dorribexs.Values)
                {
                    if (!string.IsNullOrEmpty(item.DeviceLocation))
                    {
                        if (item.DeviceLocation.Equals(hidDevice.DeviceLocation))
                        {
                            device = item;
                            break;
                        }
                    }
                }

                // With no entry at that location, a placeholder keyed by the HID serial is added.
                // It holds the HID handle, which lets FlashFirmware accept it, and flashing starts
                // from here whenever a firmware file path is found.
                if(device == null)
                {
                    device = new DorribexDevice()
                    {
                        SerialNumber = hidDevice.Serial
                    };
                    device.IsConnected = false;
                    device.UsbDevice = hidDevice;
                    device.DeviceLocation = hidDevice.DeviceLocation;
                    device.IsInBSL = true;
                    _dorribexs.Add(hidDevice.Serial, device);
                    
                    var firmwarePath = Utility.GetFirmwareFilePath();
                    if (firmwarePath != null)
                        FlashFirmware(device, firmwarePath);
                }
                else
                {
                     if (!device.IsInBSL) 
                        device.IsInBSL = true;
                } 
            }

            // Every entry gets a syncher, including disconnected entries and boot-loader
            // placeholders, so SyncDevice and CanSync can index _synchers by any listed serial.
            foreach (var device in _dorribexs.Values)
            {
                if (!_synchers.ContainsKey(device.SerialNumber))
                {
                    var syncher = new DeviceSyncher(new SessionFileRepository(), _service, device);
                    syncher.DeviceSyncStartEvent += SyncherDeviceSyncStartEvent;
                    syncher.DeviceSyncDoneEvent += SyncherDeviceSyncDoneEvent;
                    _synchers.Add(device.SerialNumber, syncher);
                }  
            }


            if (DeviceListChanged != null)
            {
                DeviceListChanged(this, EventArgs.Empty);
            }
            // Polling runs while any entry is listed, even if none is attached. Entries without a
            // USB handle are skipped in each round.
            if (_dorribexs.Count > 0)
            {
                StartBatteryLevelTimer();
            }
            else
            {
                StopBatteryLevelTimer();
            }
            //to avoid making the progress bar moving back and forth
            if(_loadingDeviceListFromDB == true)
            {
                var inq = new SessionStatusInquirer(_service, new SessionFileRepository());
                foreach (var device in _dorribexs.Values)
                {
                    if (!device.IsConnected)
                        inq.UpdateSessionStatus(device.Sessions);
                }
            }
        }

        /// <summary>
        /// Both handlers relay syncher events with the manager as sender and the syncher's own
        /// event args.
        /// </summary>
        private void SyncherDeviceSyncStartEvent(object sender, DeviceEventArgs e)
        {
            if (DeviceSyncStarted != null)
                DeviceSyncStarted(this, e);
        }

        private void SyncherDeviceSyncDoneEvent(object sender, DeviceEventArgs e)
        {
            if (DeviceSyncCompleted != null)
                DeviceSyncCompleted(this, e);
        }

        /// <summary>
        /// Any connect or disconnect reruns the whole update; the event args are not used.
        /// </summary>
        private void HxDeviceMgrDeviceConnectionEvent(object sender, DorribexDeviceEventArgs e)
        {
            UpdateDeviceList(null);
        }

        /// <summary>
        /// Calling this while the timer runs leaves the current countdown unchanged, because the
        /// interval is set only when the timer is enabled.
        /// </summary>
        private void StartBatteryLevelTimer()
        {
            // The handler is attached once, when the timer is made: a poll in progress has the
            // timer disabled, and enabling it again must not add a second handler.
            if (_batteryLevelTimer == null)
            {
                _batteryLevelTimer = new System.Timers.Timer();
                _batteryLevelTimer.Elapsed += BatteryLevelTimerElapsed;
            }

            if (!_batteryLevelTimer.Enabled)
            {
                _batteryLevelTimer.Interval = BatteryLevelUpdateInterval;
                _batteryLevelTimer.Enabled = true;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread. Disabling the timer first
        /// keeps rounds from overlapping when one round outlasts the interval.
        /// </summary>
        private void BatteryLevelTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var timer = sender as System.Timers.Timer;
            try
            {
                if (timer != null) timer.Enabled = false;
                // One device throwing ends this round; the remaining devices wait for the next
                // tick. The list is read under the update lock, so no list update changes it
                // meanwhile.
                lock (_updateLock)
                {
                    foreach (var device in _dorribexs.Values)
                    {
                        if (device.UsbDevice == null)
                            continue;
                        var commandExecutor = new DorribexDeviceCommandExecutor(device.UsbDevice);
                        var batteryLevel = commandExecutor.GetBatteryLevel();
                        if (device.BatteryLevel != batteryLevel)
                            device.BatteryLevel = batteryLevel;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorFormat("An exception occurred during get battery level. Exception : {0}", ex);
            }
            finally
            {
                // The timer is restarted in finally, so an exception does not stop polling; a
                // timer stopped meanwhile (sign-out, Uninit) stays stopped.
                if (timer != null && timer == _batteryLevelTimer)
                {
                    timer.Interval = BatteryLevelUpdateInterval;
                    timer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Called on sign-out, on Uninit and when the list becomes empty. A later
        /// StartBatteryLevelTimer then creates a fresh timer.
        /// </summary>
        private void StopBatteryLevelTimer()
        {
            // Also a timer that a running poll has disabled is disposed, so polling ends.
            if (_batteryLevelTimer != null)
            {
                _batteryLevelTimer.Enabled = false;
                _batteryLevelTimer.Elapsed -= BatteryLevelTimerElapsed;
                _batteryLevelTimer.Dispose();
                _batteryLevelTimer = null;
            }
        }

        /// <summary>
        /// All three callbacks remove the storer and raise DeviceStoringCompleted, so finishing,
        /// cancelling and failing look the same to listeners. The exception from a failure is not
        /// passed on.
        /// </summary>
        private void StoreSessionForDevice(DorribexDevice device, bool storePages, bool syncAfterStoring)
        {
            // Only one storer per serial can be registered, so nothing starts while one is still
            // running for this device.
            if (IsStoringSessionForDevice(device))
                return;
            var storer = new SessionsStorer(this, new SessionFileRepository(), _service, device);
            storer.SyncAfterStoring = syncAfterStoring;
            storer.StorePages = storePages;
            // The storer is registered before StoreSessions starts, so a callback that runs at
            // once still finds the entry to remove.
            _storers.Add(device.SerialNumber, storer);
            if (DeviceStoringStarted != null)
                DeviceStoringStarted(this, new DeviceEventArgs() { Device = device });

            storer.StoreSessions(
                () =>
                {
                    // storing page finished
                    _storers.Remove(device.SerialNumber);
                    if (DeviceStoringCompleted != null)
                        DeviceStoringCompleted(this, new DeviceEventArgs() { Device = device });
                },
                () =>
                {
                    // storing page cancelled
                    _storers.Remove(device.SerialNumber);
                    if (DeviceStoringCompleted != null)
                        DeviceStoringCompleted(this, new DeviceEventArgs() { Device = device });
                },
                (ex) =>
                {
                    // error in storing page
                    _storers.Remove(device.SerialNumber);
                    if (DeviceStoringCompleted != null)
                        DeviceStoringCompleted(this, new DeviceEventArgs() { Device = device });
                });
        }


        /// <summary>
        /// Matching is by serial, so two device objects with the same serial count as the same
        /// device.
        /// </summary>
        public bool IsStoringSessionForDevice(DorribexDevice device)
        {
            return _storers.ContainsKey(device.SerialNumber);
        }

        public bool IsStoringSessions()
        {
            return _storers.Count > 0;
        }

        /// <summary>
        /// This only asks the storer to stop. The entry leaves _storers through the callbacks given
        /// when storing started.
        /// </summary>
        public void CancelStoring(DorribexDevice device)
        {
            if (IsStoringSessionForDevice(device))
            {
                var storer = _storers[device.SerialNumber];
                storer.CancelStoring();
            }
        }

        /// <summary>
        /// Each entry goes through SyncDevice, so an attached device with missing data files gets a
        /// store before its sync.
        /// </summary>
        public void SyncAllDevices()
        {
            foreach (var device in _dorribexs.Values)
            {
                if (_synchers.ContainsKey(device.SerialNumber))
                {
                    SyncDevice(device);
                }
            }
        }

        /// <summary>
        /// Only requests cancellation. Storers stay registered until their own callbacks remove
        /// them, and the device list is not changed.
        /// </summary>
        public void CancelAll()
        {
            foreach (var syncher in _synchers.Values)
            {
                syncher.CancelSync();
            }
            foreach (var storer in _storers.Values)
            {
                storer.CancelStoring();
            }
        }

        /// <summary>
        /// Returns false for a serial that has no syncher.
        /// </summary>
        public bool IsDeviceSynching(DorribexDevice device)
        {
            if (_synchers.ContainsKey(device.SerialNumber))
            {
                var syncher = _synchers[device.SerialNumber];
                return syncher.IsSynching;
            }
            return false;
        }

        public bool IsSynching()
        {
            var sync = false;
            foreach (var syncher in _synchers.Values)
            {
                if (syncher.IsSynching)
                {
                    sync = true;
                    break;
                }
            }
            return sync;
        }

        /// <summary>
        /// Returns true as soon as one entry can sync, and false for an empty list.
        /// </summary>
        public bool CanSyncOne()
        {
            foreach (var device in _dorribexs.Values)
            {
                if (CanSync(device))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Expects a syncher for the serial, since the Dictionary indexer throws
        /// KeyNotFoundException otherwise. Entries listed by an update get one in that same update.
        /// </summary>
        public bool CanSync(DorribexDevice device)
        {
            var syncher = _synchers[device.SerialNumber];
            return syncher.CanSync();
        }

        /// <summary>
        /// A full sync is chosen when any session not yet in its final sync state has no data file.
        /// Example: S1 is final, S2 is pending with its .db file, and S3 is pending without one; S3
        /// forces the full sync.
        /// </summary>
        public void SyncDevice(DorribexDevice device)
        {
            var repo = new SessionFileRepository();
            bool forceFullSync = false;

            foreach(var s in device.Sessions)
            {
                if (s.IsInSyncFinalState) continue;
                // check if session data file exist, a file with .db extension
                var dataFilePath = repo.GetSessionDataFilePath(s);
                if(!File.Exists(dataFilePath))
                {
                    // stop checking, for trigerring full sync
                    forceFullSync = true;
                    break;
                }
                
            }
            

            // A forced sync on an attached device goes through storing with pages and
            // SyncAfterStoring set. If a storer is already running for it, StoreSessionForDevice
            // returns and nothing starts. A detached device cannot be read, so only the syncher
            // runs.
            if (forceFullSync)
            {
                if (device.UsbDevice == null)
                {
                    // only do sync
                    var syncher = _synchers[device.SerialNumber];
                    syncher.Sync();
                }
                else
                {
                    // first do store then auto sync
                    StoreSessionForDevice(device, true, true);
                } 
            }
            else
            {
                // do only sync
                var syncher = _synchers[device.SerialNumber];
                syncher.Sync();
            }

        }

        /// <summary>
        /// Refreshes the statuses through the service with a fresh repository, whether or not the
        /// device is attached.
        /// </summary>
        public void UpdateStatus(DorribexDevice device)
        {
            var repo  = new SessionFileRepository();
            var sessionStatusInquiry = new SessionStatusInquirer(_service, repo);
            sessionStatusInquiry.UpdateSessionStatus(device.Sessions);
        }

        /// <summary>
        /// Does nothing unless a sync is currently running for the device.
        /// </summary>
        public void CancelSync(DorribexDevice device)
        {
            if (IsDeviceSynching(device))
            {
                var syncher = _synchers[device.SerialNumber];
                syncher.CancelSync();
            }
        }

        /// <summary>
        /// A normal, unforced sync. Nothing happens if the serial has no syncher.
        /// </summary>
        public void SyncSession(DorribexDevice device, Session session)
        {
            SyncSession(device, session, false);
        }

        /// <summary>
        /// A missing data file means the session is stored from the device first, with Force set
        /// and a sync after storing. When the file exists, the sync runs with force set.
        /// </summary>
        public void ForceSyncSession(DorribexDevice device, Session session)
        {
            var repo = new SessionFileRepository();
            var filePath = repo.GetSessionDataFilePath(session);
            if (!File.Exists(filePath))
            {
                // As in StoreSessionForDevice, nothing starts while a storer runs for this device.
                if (IsStoringSessionForDevice(device))
                    return;
                var storer = new SessionsStorer(this, new SessionFileRepository(), _service, device);
                storer.SyncAfterStoring = true;
                storer.Force = true;
                _storers.Add(device.SerialNumber, storer);
                if (DeviceStoringStarted != null)
                    DeviceStoringStarted(this, new DeviceEventArgs() { Device = device });
                storer.StoreSessionPage(session,
                   () =>
                   {
                       // syncing page finished
                       _storers.Remove(device.SerialNumber);
                       if (DeviceStoringCompleted != null)
                           DeviceStoringCompleted(this, new DeviceEventArgs() { Device = device });
                   },
                   () =>
                   {
                       // syncing page cancelled
                       _storers.Remove(device.SerialNumber);
                       if (DeviceStoringCompleted != null)
                           DeviceStoringCompleted(this, new DeviceEventArgs() { Device = device });
                   },
                   (ex) =>
                   {
                       _storers.Remove(device.SerialNumber);
                       if (DeviceStoringCompleted != null)
                           DeviceStoringCompleted(this, new DeviceEventArgs() { Device = device });
                   });
            }
            else
            {
                SyncSession(device, session, true);
            }
        }

        /// <summary>
        /// Serials without a syncher are ignored silently.
        /// </summary>
        private void SyncSession(DorribexDevice device, Session session, bool force)
        {
            if (_synchers.ContainsKey(device.SerialNumber))
            {
                var syncher = _synchers[device.SerialNumber];
                syncher.SyncSession(session, force);
            }
        }

        /// <summary>
        /// A null HxSession means the session is not on the device, as the log line says, so
        /// nothing is deleted. Otherwise the stored data is deleted first and the pages are stored
        /// again.
        /// </summary>
        public void ReDecode(DorribexDevice device, Session session)
        {
            var repo = new SessionFileRepository();
            var filePath = repo.GetSessionDataFilePath(session);
            if (session.HxSession != null)
            {
                repo.DeleteDataForSession(session);
                var pageStorer = new SessionPageStorer(session, device, repo);
                pageStorer.StorePages();
            }
            else
            {
                Logger.InfoFormat("Unable to redecode {0} because the session is not inside the device",session);
            }
        }
        /// <summary>
        /// Device commands need the USB handle, which exists while the device is attached or listed
        /// as a boot-loader entry. Without it they throw InvalidOperationException.
        /// </summary>
        public void IdentifyDevice(DorribexDevice device)
        {
            if (device.UsbDevice != null)
            {
                var executor = new DorribexDeviceCommandExecutor(device.UsbDevice);
                executor.Identify();
            }
            else
            {
                throw new InvalidOperationException("The device is not connected");
            }
        }

        /// <summary>
        /// After erasing, the clock is set from the network date as on connection; a clock failure
        /// is only logged, while an erase failure propagates. A store then runs without pages or a
        /// following sync, and is skipped if one is already running.
        /// </summary>
        public void EraseDevice(DorribexDevice device)
        {
            if (device.UsbDevice != null)
            {
                var executor = new DorribexDeviceCommandExecutor(device.UsbDevice);
                executor.Erase();

                // syncing the dorribex date
                try
                {
                    var date = Utility.GetNetworkDate(_prefMgr);
                    var gmtDate = date.ToUniversalTime();
                    Logger.InfoFormat("Setting clock on dorribex [{0}] to => [UTC:{1}]", device.SerialNumber, gmtDate);
                    executor.SetClock(DorribexUsb.Utility.GetDorribexTimeFromUtcDateTime(gmtDate));
                }
                catch (Exception ex)
                {
                    Logger.ErrorFormat("({0})-Error in setting clock on device. Exception : {1}", device.SerialNumber,ex);
                }

                StoreSessionForDevice(device, false, false);
            }
            else
            {
                throw new InvalidOperationException("The device is not connected");
            }
        }

        public void ResetDevice(DorribexDevice device)
        {
            if (device.UsbDevice != null)
            {
                var executor = new DorribexDeviceCommandExecutor(device.UsbDevice);
                executor.Reset();
            }
            else
            {
                throw new InvalidOperationException("The device is not connected");
            }
        }

        /// <summary>
        /// Called by UpdateDeviceListInternal for new boot-loader entries as well as by other
        /// callers. The updater is chosen from the USB device, and each progress report logs every
        /// subscriber's target before raising UpdateDeviceEvent.
        /// </summary>
        public void FlashFirmware(DorribexDevice device,string firmwareFilePath)
        {
            if (device.UsbDevice != null)
            {
                Logger.Debug("FlashFirmware command start");

                IFirmwareUpdater firmwareUpdater = FirmwareUpdaterFactory.getFirmwareUpdater(device.UsbDevice);
                firmwareUpdater.FlashFirmware(firmwareFilePath, delegate(int progress, string barDescription)
                    {
                        if(UpdateDeviceEvent != null)
                        {
                            var handlers = UpdateDeviceEvent.GetInvocationList();
                            foreach(var handler in handlers)
                            {
                                Logger.InfoFormat("Delegate : {0}", handler.Target);
                            }
                            UpdateDeviceEvent(this, new UpdateEventAgrs(device,progress,barDescription));
                        }
                    });
                Logger.Debug("FlashFirmware command end");
            }
            else
            {
                throw new InvalidOperationException("The device is not connected");
            }
        }

        /// <summary>
        /// The cached DefaultUserId changes only after SetDefaultUser returns, so a throwing
        /// command leaves the cached value as it was.
        /// </summary>
        public void AssignDefaultUser(DorribexDevice device, uint userId)
        {
            if (device.UsbDevice != null)
            {
                var executor = new DorribexDeviceCommandExecutor(device.UsbDevice);
                executor.SetDefaultUser(userId);
                device.DefaultUserId = userId;
            }
            else
            {
                throw new InvalidOperationException("The device is not connected");
            }
        }

        /// <summary>
        /// Reads the value from the device itself, not the cached DefaultUserId.
        /// </summary>
        public uint GetDefaultUser(DorribexDevice device)
        {
            if (device.UsbDevice != null)
            {
                var executor = new DorribexDeviceCommandExecutor(device.UsbDevice);
                return executor.GetDefaultUser();
            }
            else
            {
                throw new InvalidOperationException("The device is not connected");
            }
        }

        /// <summary>
        /// Returns a snapshot copy of the entries. While the background load runs the list is
        /// empty; with no list at all, a new empty list is returned rather than null.
        /// </summary>
        public List<DorribexDevice> GetDevices()
        {
            if (_dorribexs == null)
                return new List<DorribexDevice>();
            return _dorribexs.Values.ToList();
        }
    }
}
