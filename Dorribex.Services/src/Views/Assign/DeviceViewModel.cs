/*
 * Presents one device for the assign screen: its serial number and the display name of its default
 * user. Setting Device moves the PropertyChanged subscription from the old device to the new one
 * and reloads that name. The name comes from DataLookup, at once when users are already loaded and
 * otherwise through a callback. Later DefaultUserId changes on the device are posted to the
 * SynchronizationContext and reload the name there; without a context, device changes are not
 * followed.
 */
using System;
using System.ComponentModel;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Properties;

namespace Dorribex.Services.Views.Assign
{
    /// <summary>
    /// View model for device
    /// </summary>
    public class DeviceViewModel : BaseViewModel
    {
        /// <summary>
        /// Cached text for DefaultUser, written only inside LoadDefaultUser and its callback.
        /// </summary>
        private string _defaultUser = null;
        private DorribexDevice _device = null;

        public string Serial
        {
            get
            {
                // A missing device shows the NotAvailable resource instead of a serial.
                return Device != null ? Device.SerialNumber : Resources.NotAvailable;
            }
        }

        public string DefaultUser
        {
            get
            {
                return _defaultUser;
            }
        }

        public DorribexDevice Device
        {
            get
            {
                return _device;
            }
            set
            {
                // Unsubscribing before the swap stops the old device from still raising changes
                // into this view model.
                UnsubscribeToPropertyChanges();

                _device = value;

                SubscribeToPropertyChanges();

                LoadDefaultUser();
            }
        }

        private void LoadDefaultUser()
        {
            _defaultUser = Resources.NotAvailable;
            // No device, no default user id, or an id equal to UInt32.MaxValue all leave the
            // NotAvailable text.
            if (Device != null && Device.DefaultUserId.HasValue && Device.DefaultUserId.Value != UInt32.MaxValue)
            {
                // if users already exist dont query for --> attempt
                if (!DataLookup.Instance.AreUsersLoaded())
                {
                    // Until this callback runs, DefaultUser shows NotAvailable. ex is ignored, and
                    // a null user shows UnknownUser. A callback for an earlier device or default
                    // user comes too late and is dropped.
                    uint userId = Device.DefaultUserId.Value;
                    DataLookup.Instance.FindUserById(userId, (user, ex) =>
                    {
                        if (Device == null || Device.DefaultUserId != userId)
                            return;
                        if (user != null)
                        {
                            _defaultUser = String.Format("{0} {1}", user.first_name, user.last_name);
                            OnPropertyChanged("DefaultUser");

                        }
                        else
                        {
                            _defaultUser = Resources.UnknownUser;
                            OnPropertyChanged("DefaultUser");
                        }

                    });
                }
                else
                {
                    // With users already loaded, the name is resolved at once, and an id that is
                    // not found shows UnknownUser.
                    User usr = DataLookup.Instance.FindUserById(Device.DefaultUserId.Value);
                    if (usr != null)
                    {
                        _defaultUser = String.Format("{0} {1}", usr.first_name, usr.last_name);
                    }
                    else
                    {
                        _defaultUser = Resources.UnknownUser;
                    }
                }
            }

            // Raised on every path, including before a pending async lookup has returned.
            OnPropertyChanged("DefaultUser");

        }

        private void SubscribeToPropertyChanges()
        {
            if (_device != null)
                _device.PropertyChanged += DevicePropertyChanged;

        }

        private void UnsubscribeToPropertyChanges()
        {
            if (_device != null)
                _device.PropertyChanged -= DevicePropertyChanged;
        }

        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Device changes are ignored until a SynchronizationContext is assigned, as the
            // controller does for each listed device.
            if (SynchronizationContext != null)
            {
                SynchronizationContext.Post((s) =>
                {
                    try
                    {
                        // Only DefaultUserId changes reload the name; other device properties are
                        // ignored here.
                        if (e.PropertyName == "DefaultUserId")
                        {
                            LoadDefaultUser();
                            OnPropertyChanged("DefaultUser");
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
