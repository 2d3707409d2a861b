/*
 * Declares the device service as seen by the rest of the program. Six events report changes to the
 * device list, the start and end of storing and of syncing for a single device, and device
 * updates. Callers query busy state per device or for all devices, start or cancel work on one
 * device or all of them, and send commands to one device. The only way errors come back is through
 * the callback that Init takes.
 */
using System;
using System.Collections.Generic;
using Dorribex.Services.Core.Model;

namespace Dorribex.Services.Core.Manager
{
    /// <summary>
    /// The public members of DeviceManager: the device list, storing, syncing and device commands.
    /// </summary>
    public interface IDeviceManager
    {
        event EventHandler DeviceListChanged;
        event EventHandler<DeviceEventArgs> DeviceStoringStarted;
        event EventHandler<DeviceEventArgs> DeviceStoringCompleted;
        event EventHandler<DeviceEventArgs> DeviceSyncStarted;
        event EventHandler<DeviceEventArgs> DeviceSyncCompleted;
        event EventHandler<UpdateEventAgrs> UpdateDeviceEvent;

        /// <summary>
        /// This is the only member that takes an error callback. The command methods all return
        /// void and give their caller nothing back.
        /// </summary>
        void Init(Action<Exception> onError);
        void Uninit();
        bool IsStoringSessionForDevice(DorribexDevice device);
        bool IsStoringSessions();
        void CancelStoring(DorribexDevice device);
        void SyncAllDevices();
        void CancelAll();
        bool IsDeviceSynching(DorribexDevice device);
        bool IsSynching();
        bool CanSyncOne();
        bool CanSync(DorribexDevice device);
        void SyncDevice(DorribexDevice device);
        void UpdateStatus(DorribexDevice device);
        void CancelSync(DorribexDevice device);
        void SyncSession(DorribexDevice device, Session session);
        void ForceSyncSession(DorribexDevice device, Session session);
        void ReDecode(DorribexDevice device, Session session);
        void IdentifyDevice(DorribexDevice device);
        void EraseDevice(DorribexDevice device);
        void ResetDevice(DorribexDevice device);
        void FlashFirmware(DorribexDevice device, string firmwareFilePath);
        void AssignDefaultUser(DorribexDevice device, uint userId);
        /// <summary>
        /// Returns a uint, the same type as the userId that AssignDefaultUser takes.
        /// </summary>
        uint GetDefaultUser(DorribexDevice device);
        List<DorribexDevice> GetDevices();
    }
}
