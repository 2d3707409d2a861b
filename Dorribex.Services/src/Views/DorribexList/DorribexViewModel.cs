/*
 * Wraps one device as a list row and turns its fields into display strings: serial, connection,
 * battery state, default user name, a synced/total session count, model, hardware, firmware and
 * status. Assigning Device moves the event subscriptions from the old device to the new one,
 * starts the default-user lookup and rebuilds Sessions newest first. Device and session handlers
 * post their work through SynchronizationContext and swallow any exception; with no context they
 * do nothing. The context must be set before Device, because session view models copy it when they
 * are created.
 */
using Dorribex.Services.Core.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Dorribex.Services.Views.DorribexDetail;
using Dorribex.Services.Properties;
using System.Threading.Tasks;

namespace Dorribex.Services.Views.DorribexList
{
    public class DorribexViewModel : BaseViewModel
    {
        private string _defaultUser;
        private int _recoverPercentage;
        private DorribexDevice _device;

        /// <summary>
        /// Serial, Connected and Status read Device without a null check, so they need Device to be
        /// set. The other display properties fall back to NotAvailable instead.
        /// </summary>
        public string Serial
        {
            get { return Device.SerialNumber; }
        }

        public bool Connected
        {
            get { return Device.IsConnected; }
        }

        public string BatteryLevel
        {
            get 
            {
                // Only an exact 100 gives Charged; any other value, 0 included, gives Charging,
                // and a missing device or level gives NotAvailable.
                if (Device != null && Device.BatteryLevel.HasValue)
                {
                    if (Device.BatteryLevel.Value == 100)
                    {
                        return Resources.Charged;
                    }
                    else
                    {
                        return Resources.Charging;
                    }
                }
                else
                {
                    return Resources.NotAvailable;
                }
            }
        }

        public string DefaultUser
        {
            get
            {
                return _defaultUser;
            }
        }

        public string SessionsInfo
        {
            get
            {
                if (Device == null)
                {
                    return Resources.NotAvailable;
                }
                else if (Device.Sessions == null || (Device.Sessions != null && Device.Sessions.Count == 0))
                {
                    return Resources.NoSessions;
                }
                else
                {
                    int syncedCount = 0;

                    // Both counts come from one copied list, so the numerator and denominator
                    // describe the same set of sessions even if Device.Sessions changes during the
                    // loop.
                    var sessionList = new List<Session>();
                    sessionList.AddRange(Device.Sessions);
                    foreach (var session in sessionList)
                    {
                        // These four statuses count as synced here and in the controller's
                        // SessionsAreAllSynced, so server error and overlap outcomes count as
                        // finished.
                        if (session.SyncStatus == ESessionSyncStatus.Completed
                            || session.SyncStatus == ESessionSyncStatus.ServerDeleted 
                            || session.SyncStatus == ESessionSyncStatus.ServerError
                            || session.SyncStatus == ESessionSyncStatus.ServerOverlap)
                        {
                            syncedCount += 1;
                        }
                    }
                    // For example, five sessions with three in a counted status give "3/5".
                    return string.Format("{0}/{1}", syncedCount, sessionList.Count);
                }
            }
        }

        public string Model
        {
            get
            {
                return Device != null && !String.IsNullOrEmpty(Device.Model) 
                    ? Device.Model : Resources.NotAvailable;
            }
        }

        public string Hardware
        {
            get
            {
                return Device != null && !String.IsNullOrEmpty(Device.HardwareRevision) 
                    ? Device.HardwareRevision : Resources.NotAvailable;
            }
        }

        public string Firmware
        {
            get
            {
                if (Device != null && !String.IsNullOrEmpty(Device.FirmwareRevision))
                {
                    string rev = Device.FirmwareRevision;
                    if (Device.Info != null)
                    {
                        // The FirmwareRcRevision part is appended unless it is "--". A numeric
                        // value is reparsed, which drops leading zeros: "1.2" with "07" gives
                        // "1.2.7", while a non-numeric "b" is kept as text, giving "1.2.b".
                        // Without Info the base revision is returned unchanged.
                        if (Device.Info.FirmwareRcRevision != "--")
                        {
                            int revInt = -1;
                            if (Int32.TryParse(Device.Info.FirmwareRcRevision, out revInt))
                            {
                                rev += "." + revInt;
                            }
                            else
                            {
                                rev += "." + Device.Info.FirmwareRcRevision;
                            }
                        }
                    }

                    return rev;
                }
                else
                {
                    return Resources.NotAvailable;
                }
            }
        }

        public string Status
        {
            get
            {
                if (Connected)
                {
                    return Resources.Connected;
                }
                else
                {
                    // Only a disconnected device with IsInBSL set shows progress, such as
                    // "Recovering 42%", using the last value stored in RecoverPercentage.
                    if (Device.IsInBSL)
                    {
                        return Resources.Recovering + " " + RecoverPercentage + "%";
                    }
                    else 
                    {
                        return Resources.Disconnected;
                    }
                }
            }
        }

        public int RecoverPercentage
        {
            get { return _recoverPercentage; }
            set
            {                
                // The value is stored at once, so a Status read sees it immediately, while the
                // Status notification is posted to the context; with no context nothing is raised.
                _recoverPercentage = value;
                if (SynchronizationContext != null)
                {
                    SynchronizationContext.Post(s => 
                    {
                        try
                        {
                            OnPropertyChanged("Status");
                        }
                        catch
                        {
                        }
                    }, null);
                }
            }
        }

        /// <summary>
        /// Stays null until Device is first set. After that the same BindingList instance is
        /// cleared and refilled, so bindings to it remain valid.
        /// </summary>
        public BindingList<SessionViewModel> Sessions { get; private set; }

        public virtual DorribexDevice Device
        {
            get { return _device; }
            set
            {
                // The old device's handlers are removed before the field changes, because the
                // unsubscribe walks whatever device _device currently holds. The new value must
                // not be null and must have a non-null Sessions list, since both are used below
                // without a check.
                UnsubscribeToPropertyChanges();

                _device = value;

                SubscribeToPropertyChanges();

                LoadDefaultUser();

                if (Sessions == null) Sessions = new BindingList<SessionViewModel>();
                Sessions.Clear();

                var sessionList = new List<Session>();
                sessionList.AddRange(Device.Sessions);

                foreach (var session in sessionList)
                {
                    var viewModel = new SessionViewModel();
                    viewModel.Session = session;
                    viewModel.SynchronizationContext = SynchronizationContext;
                    Sessions.Add(viewModel);
                }

                // Rows are built in device order and then sorted newest first by StartDate.
                SortSessions();
            }
        }

        /// <summary>
        /// NotAvailable is shown immediately, and the name is resolved on a worker task. No default
        /// user, or uint.MaxValue, leaves NotAvailable in place. If users are not loaded yet, the
        /// callback overload is used; otherwise the lookup is synchronous. A null user gives
        /// UnknownUser. OnPropertyChanged posts the final notification through the
        /// SynchronizationContext. A lookup that ends after the default user changed again is
        /// dropped, since the later one has its own.
        /// </summary>
        private void LoadDefaultUser()
        {
            _defaultUser = Resources.NotAvailable;
            OnPropertyChanged("DefaultUser");

            Task.Factory.StartNew(() =>
            {
                if (Device != null && Device.DefaultUserId.HasValue && Device.DefaultUserId.Value != uint.MaxValue)
                {
                    if (!DataLookup.Instance.AreUsersLoaded())
                    {
                        // The id is captured before the asynchronous lookup so the callback can
                        // compare it with the device's current default user.
                        uint userId = Device.DefaultUserId.Value;
                        DataLookup.Instance.FindUserById(userId, (user, ex) =>
                        {
                            if (Device == null || Device.DefaultUserId != userId)
                                return;
                            if (user != null)
                            {
                                _defaultUser = String.Format("{0} {1}", user.first_name, user.last_name);
                            }
                            else
                            {
                                _defaultUser = Resources.UnknownUser;
                            }
                            OnPropertyChanged("DefaultUser");
                        });
                    }
                    else
                    {
                        User user = DataLookup.Instance.FindUserById(Device.DefaultUserId.Value);
                        if (user != null)
                        {
                            _defaultUser = String.Format("{0} {1}", user.first_name, user.last_name);
                        }
                        else
                        {
                            _defaultUser = Resources.UnknownUser;
                        }
                        OnPropertyChanged("DefaultUser");
                    }
                }
            });
        }

        /// <summary>
        /// List-changed events are switched off while the list is emptied and refilled, so bound
        /// views do not react to each Clear and Add. Switching them back on raises nothing by
        /// itself, so a reset follows and bound views read the sorted rows. The add handler follows
        /// up with OnPropertyChanged("Sessions").
        /// </summary>
        private void SortSessions()
        {
            Sessions.RaiseListChangedEvents = false;
            // ToList fixes the sorted order before Clear. The query is lazy, so enumerating it
            // after Clear would yield nothing. OrderByDescending is stable, so sessions with equal
            // StartDate keep their previous order.
            List<SessionViewModel> resultSet = Sessions.OrderByDescending(s => s.StartDate).ToList();

            Sessions.Clear();
            foreach (SessionViewModel session in resultSet)
            {
                Sessions.Add(session);
            }
            Sessions.RaiseListChangedEvents = true;
            Sessions.ResetBindings();
        }

        private void SubscribeToPropertyChanges()
        {
            if (_device != null)
            {
                _device.PropertyChanged += DevicePropertyChanged;

                _device.SessionAddedEvent += DeviceSessionAddedEvent;
                _device.SessionRemovedEvent += DeviceSessionRemovedEvent;

                // The sessions are copied before the loop and each present session is hooked.
                // Sessions that arrive later are hooked in DeviceSessionAddedEvent and unhooked in
                // DeviceSessionRemovedEvent.
                var sessionList = new List<Session>();
                sessionList.AddRange(_device.Sessions);
                foreach (var session in sessionList)
                {
                    session.PropertyChanged += SessionPropertyChanged;
                }
            }
        }

        private void UnsubscribeToPropertyChanges()
        {
            if (_device != null)
            {
                _device.PropertyChanged -= DevicePropertyChanged;

                _device.SessionAddedEvent -= DeviceSessionAddedEvent;
                _device.SessionRemovedEvent -= DeviceSessionRemovedEvent;

                var sessionList = new List<Session>();
                sessionList.AddRange(_device.Sessions);
                foreach (var session in sessionList)
                {
                    session.PropertyChanged -= SessionPropertyChanged;
                }
            }
        }

        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps device property names to row properties: BatteryLevel to BatteryLevel,
            // DefaultUserId to a fresh user lookup, FetchStatus to SessionsInfo, and IsConnected
            // or IsInRecovery to Status. Other names are ignored. The mapping runs on the context,
            // and an exception from a listener is swallowed.
            if (SynchronizationContext != null)
            {
                SynchronizationContext.Post(s => 
                {
                    try
                    {
                        if (e.PropertyName == "BatteryLevel")
                        {
                            OnPropertyChanged("BatteryLevel");
                        }
                        else if (e.PropertyName == "DefaultUserId")
                        {
                            LoadDefaultUser();
                            OnPropertyChanged("DefaultUser");
                        }
                        else if (e.PropertyName == "FetchStatus")
                        {
                            OnPropertyChanged("SessionsInfo");
                        }
                        else if(e.PropertyName == "IsConnected" || e.PropertyName == "IsInRecovery")
                        {
                            OnPropertyChanged("Status");
                        }
                    }
                    catch
                    {
                    }
                }, null);
            }
        }

        private void SessionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (SynchronizationContext != null)
            {
                SynchronizationContext.Post(s => 
                {
                    try
                    {
                        // Only SyncStatus matters, since it is the one session field that changes
                        // the synced/total count.
                        if (e.PropertyName == "SyncStatus")
                        {
                            OnPropertyChanged("SessionsInfo");
                        }
                    }
                    catch
                    {
                    }
                }, null);
            }
        }

        protected virtual void DeviceSessionAddedEvent(object sender, SessionEventArgs e)
        {
            if (SynchronizationContext != null)
            {
                SynchronizationContext.Post(s =>
                {
                    // Subscribing and adding the row are in separate try blocks, so a failure in
                    // one still lets the other run.
                    try
                    {
                        // Subscribe to property changed event of Session so as to update its
                        // sync status to the list UI.
                        e.Session.PropertyChanged += SessionPropertyChanged;
                        OnPropertyChanged("SessionsInfo");
                    }
                    catch
                    {
                    }

                    try
                    {
                        SessionViewModel viewModel = new SessionViewModel();
                        viewModel.Session = e.Session;
                        viewModel.SynchronizationContext = SynchronizationContext;
                        // The new row is appended and then the whole list is re-sorted, so it
                        // lands in StartDate order rather than staying at the end.
                        Sessions.Add(viewModel);
                        SortSessions();
                        OnPropertyChanged("Sessions");
                    }
                    catch
                    {
                    }
                }, null);
            }
        }

        protected virtual void DeviceSessionRemovedEvent(object sender, SessionEventArgs e)
        {
            if (SynchronizationContext != null)
            {
                // As in the add handler, detaching and row removal sit in separate try blocks, and
                // both run on the context.
                SynchronizationContext.Post(state =>
                {
                    try
                    {
                        // Remove property changed event of Session when the session is no longer needed
                        e.Session.PropertyChanged -= SessionPropertyChanged;
                        OnPropertyChanged("SessionsInfo");
                    }
                    catch
                    {
                    }

                    try
                    {
                        // The row is found by device serial and start time rather than by
                        // reference, so a different Session object for the same recording still
                        // matches. Only the first match is removed, and no match leaves the list
                        // unchanged.
                        var foundSession = Sessions.ToList().Find(s => s.Session.deviceSerial == e.Session.deviceSerial
                                            && s.Session.start == e.Session.start);
                        if (foundSession != null)
                        {
                            Sessions.Remove(foundSession);
                            OnPropertyChanged("Sessions");
                        }
                    }
                    catch
                    {
                    }
                }, null);
            }
        }
    }
}
