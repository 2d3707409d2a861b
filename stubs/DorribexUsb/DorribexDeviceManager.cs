// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): device
// enumeration and plug events, played by the device files described in DeviceFile.cs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace DorribexUsb
{
    /// <summary>
    /// Lists the attached devices (the device files) and raises DeviceConnectionEvent when one is
    /// plugged in or unplugged (a device file appears, goes or is renamed).
    /// </summary>
    public class DorribexDeviceManager
    {
        private FileSystemWatcher _watcher;
        private readonly object _eventLock = new object();

        public event EventHandler<DorribexDeviceEventArgs> DeviceConnectionEvent;

        /// <summary>
        /// Starts watching the device folder, creating it when missing.
        /// </summary>
        public void Init()
        {
            Directory.CreateDirectory(DeviceFile.Folder);
            _watcher = new FileSystemWatcher(DeviceFile.Folder);
            _watcher.Created += OnFileEvent;
            _watcher.Deleted += OnFileEvent;
            _watcher.Renamed += OnFileEvent;
            _watcher.EnableRaisingEvents = true;
        }

        public void Uninit()
        {
            if (_watcher != null)
            {
                _watcher.Dispose();
                _watcher = null;
            }
        }

        /// <summary>
        /// Every attached device, CDC and bootloader alike. A file that cannot be read is skipped.
        /// </summary>
        public List<DorribexUsbDevice> GetAllDevices()
        {
            var devices = new List<DorribexUsbDevice>();
            if (!Directory.Exists(DeviceFile.Folder))
                return devices;
            foreach (string path in Directory.GetFiles(DeviceFile.Folder, "*.json"))
            {
                try
                {
                    devices.Add(new DorribexUsbDevice(path));
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Device file {0} skipped: {1}", path, ex.Message);
                }
            }
            return devices;
        }

        private void OnFileEvent(object sender, FileSystemEventArgs e)
        {
            var renamed = e as RenamedEventArgs;
            if (e.FullPath.EndsWith(".json") || (renamed != null && renamed.OldFullPath.EndsWith(".json")))
            {
                // Events are raised one at a time, as from a USB library's single notification
                // thread, so a handler still at work (flashing a device) sees the next event after it.
                lock (_eventLock)
                {
                    var handler = DeviceConnectionEvent;
                    if (handler != null)
                        handler(this, new DorribexDeviceEventArgs());
                }
            }
        }
    }

    /// <summary>
    /// An attached device as enumerated: the values are read from its file when it is listed.
    /// </summary>
    public class DorribexUsbDevice
    {
        public DorribexUsbDevice(string filePath)
        {
            DeviceFile file = DeviceFile.Read(filePath);
            FilePath = filePath;
            Serial = file.serial;
            DeviceLocation = file.location;
            IsCDC = file.cdc;
        }

        /// <summary>
        /// The device file that plays this device.
        /// </summary>
        public string FilePath { get; }
        public string Serial { get; }
        public string DeviceLocation { get; }
        /// <summary>
        /// True in normal (CDC) mode, false in bootloader (HID) mode.
        /// </summary>
        public bool IsCDC { get; }
    }

    /// <summary>
    /// Raised with DeviceConnectionEvent; it carries nothing.
    /// </summary>
    public class DorribexDeviceEventArgs : EventArgs
    {
    }
}
