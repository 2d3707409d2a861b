/*
 * Builds the display text for one recorded session: the local start time, the duration with data
 * size, the sync status, and the owner's full name. Setting Session moves this object's
 * PropertyChanged handler from the old session to the new one, so status and percentage changes on
 * the model are turned into SyncStatus notifications on the SynchronizationContext. The owner name
 * starts as NotAvailable and is filled in later by a background lookup. The display properties
 * read Session without a null check, so Session must be set before they are read.
 */
using System;
using System.ComponentModel;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Properties;
using DorribexUsb;
using System.Threading.Tasks;

namespace Dorribex.Services.Views.DorribexDetail
{
    public class SessionViewModel : BaseViewModel
    {
        private Session _session;
        private string _userFullName;

        /// <summary>
        /// The name is only changed by the Session setter and its background lookup, and each
        /// change raises a UserFullName notification.
        /// </summary>
        public string UserFullName
        {
            get { return _userFullName; }
        }

        /// <summary>
        /// This defaults to true, so NotReadyToSync reads WaitingForStoring until DeviceConnected
        /// is set to false. The property is write-only.
        /// </summary>
        private bool _connected = true;

        /// <summary>
        /// Setting this raises no notification. A new connection state shows only the next time
        /// SyncStatus is refreshed by a session change.
        /// </summary>
        public bool DeviceConnected
        {
            set
            {
                _connected = value;
            }
        }

        public string StartDate
        {
            get
            {
                // The device timestamp is converted to UTC first and then to the machine's local
                // time. Duration uses the same conversion but stays in UTC.
                DateTime start = Utility.ConvertDorribexTimeToUtcDateTime((ulong)Session.start);
                start = start.ToLocalTime();

                // The fixed, sortable format is what lets SortSessions order sessions by comparing
                // this string.
                return start.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        public string Duration
        {
            get
            {
                DateTime start = Utility.ConvertDorribexTimeToUtcDateTime((ulong)Session.start);
                DateTime end = Utility.ConvertDorribexTimeToUtcDateTime((ulong)Session.end);

                // Both ends are in UTC, so the local offset cancels out. For example, a session
                // from 10:00:00 to 11:30:00 gives "01:30:00", and a span longer than a day gets a
                // day prefix such as "1.02:00:00".
                TimeSpan duration = end - start;
                // Size assumes 512 bytes per page and divides by 1024 twice. For example, 4096
                // pages is 2,097,152 bytes, shown as "2.000". N3 uses the current culture's
                // separators.
                string size = ((double)(Session.pageCount * 512) / 1024 / 1024).ToString("N3");
                return string.Format("{0} ({1} MB)", duration.ToString(), size);
            }
        }

        public string SyncStatus
        {
            get
            {
                // While storing, Percentage is shown as MB with three decimals, not as a percent,
                // and null shows "0". The other progress states truncate instead: 42.9 shows 42%.
                if (Session.SyncStatus == ESessionSyncStatus.Storing)
                {
                    string percent = Session.Percentage == null ? "0" : Session.Percentage.Value.ToString("N3");
                    return string.Format("{0} MB", percent);
                }
                else if (Session.SyncStatus == ESessionSyncStatus.InProgress)
                {
                    int percent = Session.Percentage.HasValue ? (int)Session.Percentage.Value : 0;
                    // The Syncing label comes from resources, but the Decoding and Encrypting
                    // branches below use fixed English words.
                    return string.Format("{0} {1}%", Resources.Syncing, percent);
                }
                else if (Session.SyncStatus == ESessionSyncStatus.Decoding)
                {
                    int percent = Session.Percentage.HasValue ? (int)Session.Percentage.Value : 0;
                    return string.Format("{0} {1}%", "Decoding", percent);
                }
                else if (Session.SyncStatus == ESessionSyncStatus.Encrypting)
                {
                    int percent = Session.Percentage.HasValue ? (int)Session.Percentage.Value : 0;
                    return string.Format("{0} {1}%", "Encrypting", percent);
                }
                else if (Session.SyncStatus == ESessionSyncStatus.NotSynched)
                {
                    // NotSynched, Cancelled and StoringCompleted all show ReadyToSync, so a
                    // cancelled sync looks the same as one that was never started.
                    return Resources.ReadyToSync;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.Started)
                {
                    return Resources.Syncing;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.Completed)
                {
                    return Resources.Synced;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.Failed)
                {
                    return Resources.FailedSyncing;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.Cancelled)
                {
                    return Resources.ReadyToSync;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.NotReadyToSync)
                {
                    // CRC corruption takes precedence over connection state.
                    if (!Session.crcCorruption)
                    {
                        // _connected only changes through the DeviceConnected setter and is read
                        // only in this branch.
                        if (_connected)
                        {
                            return Resources.WaitingForStoring;
                        }
                        else
                        {
                            return Resources.WaitingForDevice;
                        }
                    }
                    else
                    {
                        return Resources.Corrupted;
                    }
                }
                else if (Session.SyncStatus == ESessionSyncStatus.StoringCancelled)
                {
                    // A cancelled store shows Cancelled, while a cancelled sync shows ReadyToSync.
                    return Resources.Cancelled;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.StoringCompleted)
                {
                    return Resources.ReadyToSync;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.NotAvailable)
                {
                    return Resources.SyncStatusNotAvailable;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.ServerDeleted)
                {
                    return Resources.ServerDeleted;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.ServerOverlap)
                {
                    return Resources.ServerOverlap;
                }
                else if (Session.SyncStatus == ESessionSyncStatus.ServerError)
                {
                    return Resources.ServerError;
                }
                else
                {
                    // Any status not listed above shows its enum name.
                    return Session.SyncStatus.ToString();
                }
            }
        }

        public Session Session
        {
            get 
            { 
                return _session; 
            }
            // The handler is removed from the old session before the field changes. The user name
            // is reset to NotAvailable and then looked up on a worker task, the same way as
            // DeviceViewModel's default user; a lookup that ends after the session was replaced is
            // dropped. OnPropertyChanged posts the notification. userId is cast to uint for the
            // lookup.
            set 
            {
                // This must run before the assignment because it detaches from _session. If it ran
                // after, the old session would keep raising this handler.
                UnsubscribeToSessionSyncStatusChange();

                _session = value; 

                // A null session gets no subscription, and setting the same session again leaves
                // one handler, because it is removed and then added back.
                SubscribeToSessionSyncStatusChange();

                _userFullName = Resources.NotAvailable;
                OnPropertyChanged("UserFullName");

                Task.Factory.StartNew(() =>
                {
                    // The task reads Session again when it runs, so it sees the latest value and
                    // not necessarily the one this setter stored.
                    if (Session != null)
                    {
                        if (!DataLookup.Instance.AreUsersLoaded())
                        {
                            // When users are not loaded yet, the name arrives through the
                            // callback. The exception argument is ignored, and a null user shows
                            // UnknownUser.
                            DataLookup.Instance.FindUserById((uint)Session.userId, (user, ex) =>
                            {
                                if (Session != value)
                                    return;
                                if (user != null)
                                {
                                    // The name is the first name, one space, then the last name.
                                    _userFullName = String.Format("{0} {1}", user.first_name, user.last_name);
                                }
                                else
                                {
                                    _userFullName = Resources.UnknownUser;
                                }
                                OnPropertyChanged("UserFullName");
                            });
                        }
                        else
                        {
                            // When users are already loaded, the lookup returns the user directly
                            // on this worker task.
                            User user = DataLookup.Instance.FindUserById((uint)Session.userId);
                            if (user != null)
                            {
                                _userFullName = String.Format("{0} {1}", user.first_name, user.last_name);
                            }
                            else
                            {
                                _userFullName = Resources.UnknownUser;
                            }
                            OnPropertyChanged("UserFullName");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// When no SynchronizationContext is set, session changes are dropped and SyncStatus is not
        /// refreshed.
        /// </summary>
        private void SessionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (SynchronizationContext != null)
            {
                SynchronizationContext.Post(s => 
                {
                    // Any exception thrown while raising the notification is discarded inside the
                    // posted callback, so it never reaches the context's thread.
                    try
                    {
                        // Percentage changes also refresh SyncStatus, because the progress text
                        // includes the percent.
                        if (e.PropertyName == "SyncStatus" || e.PropertyName == "Percentage")
                        {
                            OnPropertyChanged("SyncStatus");
                        }
                    }
                    catch
                    {
                    }
                }, null);
            }
        }

        /// <summary>
        /// The null check lets the setter accept a null session without failing.
        /// </summary>
        private void SubscribeToSessionSyncStatusChange()
        {
            if (_session != null)
            {
                _session.PropertyChanged += SessionPropertyChanged;
            }
        }

        /// <summary>
        /// This works on the current _session, so the setter must call it before replacing the
        /// field.
        /// </summary>
        private void UnsubscribeToSessionSyncStatusChange()
        {
            if (_session != null)
            {
                _session.PropertyChanged -= SessionPropertyChanged;
            }
        }
    }
}
