using System;
using System.Collections.Generic;
using System.ComponentModel;
using DorribexUsb;

namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// A recorder known from the USB bus or from stored sessions. IsConnected, BatteryLevel,
    /// DefaultUserId, FetchStatus and IsInBSL (as "IsInRecovery") raise PropertyChanged when they
    /// change; the events are raised on the thread that makes the change.
    /// </summary>
    public class DorribexDevice : INotifyPropertyChanged
    {
        private readonly List<Session> _sessions = new List<Session>();
        private bool _isConnected;
        private uint? _batteryLevel;
        private uint? _defaultUserId;
        private bool _isInBSL;
        private ESessionDataFetchInfoStatus _fetchStatus;

        public DorribexDevice()
        {
            DeviceLocation = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<SessionEventArgs> SessionAddedEvent;
        public event EventHandler<SessionEventArgs> SessionRemovedEvent;

        public string SerialNumber { get; set; }
        public string DeviceLocation { get; set; }

        /// <summary>
        /// Null while the device is not connected, or known only from stored sessions.
        /// </summary>
        public DorribexUsbDevice UsbDevice { get; set; }

        /// <summary>
        /// Null when the device could not be read.
        /// </summary>
        public DorribexDeviceGeneralInformation Info { get; set; }
        public string FetchErrorInformation { get; set; }

        public string FirmwareRevision
        {
            get { return (Info != null ? Info.FirmwareRevision : null) ?? string.Empty; }
        }

        public string Model
        {
            get { return (Info != null ? Info.Model : null) ?? string.Empty; }
        }

        public string HardwareRevision
        {
            get { return (Info != null ? Info.HardwareRevision : null) ?? string.Empty; }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
            set { SetField(ref _isConnected, value, "IsConnected"); }
        }

        public uint? BatteryLevel
        {
            get { return _batteryLevel; }
            set { SetField(ref _batteryLevel, value, "BatteryLevel"); }
        }

        /// <summary>
        /// UInt32.MaxValue means no default user.
        /// </summary>
        public uint? DefaultUserId
        {
            get { return _defaultUserId; }
            set { SetField(ref _defaultUserId, value, "DefaultUserId"); }
        }

        /// <summary>
        /// True while the device is in its bootloader. The change is announced as "IsInRecovery",
        /// the name the views listen for.
        /// </summary>
        public bool IsInBSL
        {
            get { return _isInBSL; }
            set { SetField(ref _isInBSL, value, "IsInRecovery"); }
        }

        public ESessionDataFetchInfoStatus FetchStatus
        {
            get { return _fetchStatus; }
            set { SetField(ref _fetchStatus, value, "FetchStatus"); }
        }

        /// <summary>
        /// Changing the list directly raises no event; AddSession and RemoveSession do.
        /// </summary>
        public List<Session> Sessions
        {
            get { return _sessions; }
        }

        public void AddSession(Session session)
        {
            _sessions.Add(session);
            EventHandler<SessionEventArgs> handler = SessionAddedEvent;
            if (handler != null)
            {
                handler(this, new SessionEventArgs(session));
            }
        }

        public void RemoveSession(Session session)
        {
            _sessions.Remove(session);
            EventHandler<SessionEventArgs> handler = SessionRemovedEvent;
            if (handler != null)
            {
                handler(this, new SessionEventArgs(session));
            }
        }

        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            field = value;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
