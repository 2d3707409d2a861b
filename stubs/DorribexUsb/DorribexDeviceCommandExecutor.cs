// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): the
// device commands, which act on the device's file (DeviceFile.cs).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace DorribexUsb
{
    /// <summary>
    /// Runs commands on one device. Reads return the file's values; SetDefaultUser, SetClock and
    /// Erase write the file back. Every command throws when the file is gone (device unplugged).
    /// </summary>
    public class DorribexDeviceCommandExecutor
    {
        private readonly DorribexUsbDevice _device;

        public DorribexDeviceCommandExecutor(DorribexUsbDevice device)
        {
            _device = device;
        }

        public DorribexDeviceGeneralInformation GetGeneralInformation()
        {
            DeviceFile file = Load();
            return new DorribexDeviceGeneralInformation
            {
                Model = file.model,
                HardwareRevision = file.hardwareRevision,
                FirmwareRevision = file.firmwareRevision,
                FirmwareRcRevision = file.firmwareRcRevision
            };
        }

        public uint GetBatteryLevel()
        {
            return Load().batteryLevel;
        }

        /// <summary>
        /// The default user's id; uint.MaxValue means none.
        /// </summary>
        public uint GetDefaultUser()
        {
            return Load().defaultUser;
        }

        public void SetDefaultUser(uint userId)
        {
            DeviceFile.Update(_device.FilePath, file => file.defaultUser = userId);
        }

        /// <summary>
        /// The device time (1/256 s since 1970-01-01 UTC) last set.
        /// </summary>
        public ulong GetClock()
        {
            return Load().clock;
        }

        public void SetClock(ulong time)
        {
            DeviceFile.Update(_device.FilePath, file => file.clock = time);
        }

        public List<SessionInformation> GetSessions()
        {
            var sessions = new List<SessionInformation>();
            uint startPage = 0;
            foreach (DeviceFileSession session in Load().sessions)
            {
                var info = new SessionInformation(session, startPage);
                sessions.Add(info);
                startPage += info.PageCount;
            }
            return sessions;
        }

        /// <summary>
        /// The page with this number (pages are numbered across the device, see DeviceFile.cs).
        /// </summary>
        public byte[] GetPage(uint page)
        {
            return Convert.FromBase64String(Load().sessions.SelectMany(s => s.pages).ElementAt((int)page));
        }

        public void Identify()
        {
            Load();
            Trace.TraceInformation("Identify {0}", _device.Serial);
        }

        /// <summary>
        /// Removes every session from the device.
        /// </summary>
        public void Erase()
        {
            DeviceFile.Update(_device.FilePath, file => file.sessions.Clear());
        }

        public void Reset()
        {
            Load();
            Trace.TraceInformation("Reset {0}", _device.Serial);
        }

        private DeviceFile Load()
        {
            return DeviceFile.Read(_device.FilePath);
        }
    }

    /// <summary>
    /// What GetGeneralInformation reports.
    /// </summary>
    public class DorribexDeviceGeneralInformation
    {
        public string FirmwareRevision { get; set; }
        /// <summary>
        /// "--" when there is no RC revision.
        /// </summary>
        public string FirmwareRcRevision { get; set; }
        public string Model { get; set; }
        public string HardwareRevision { get; set; }
    }
}
