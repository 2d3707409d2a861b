// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): firmware
// flashing, which updates the device's file (DeviceFile.cs).
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace DorribexUsb.FirmwareUpdate
{
    /// <summary>
    /// Flashes a firmware file onto a device.
    /// </summary>
    public interface IFirmwareUpdater
    {
        /// <summary>
        /// Runs to the end before it returns; progress receives 0 to 100 and a description.
        /// </summary>
        void FlashFirmware(string firmwareFilePath, Action<int, string> progress);
    }

    /// <summary>
    /// Hands out the updater for a device.
    /// </summary>
    public static class FirmwareUpdaterFactory
    {
        public static IFirmwareUpdater getFirmwareUpdater(DorribexUsbDevice device)
        {
            return new DeviceFileFirmwareUpdater(device);
        }
    }

    /// <summary>
    /// Reads the .hff file in chunks, reporting progress, then gives the device the firmware
    /// revision of the file name (dorribex_X_Y_Z*.hff gives "X.Y.Z") and restarts it in CDC mode:
    /// its file goes and comes back, as a re-enumerating USB device does.
    /// </summary>
    internal class DeviceFileFirmwareUpdater : IFirmwareUpdater
    {
        private const string Description = "Flashing firmware";
        private readonly DorribexUsbDevice _device;

        public DeviceFileFirmwareUpdater(DorribexUsbDevice device)
        {
            _device = device;
        }

        public void FlashFirmware(string firmwareFilePath, Action<int, string> progress)
        {
            progress(0, Description);
            using (FileStream stream = File.OpenRead(firmwareFilePath))
            {
                var buffer = new byte[4096];
                long done = 0;
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    done += read;
                    progress((int)(done * 100 / stream.Length), Description);
                }
            }

            DeviceFile file = DeviceFile.Load(_device.FilePath);
            Match version = Regex.Match(Path.GetFileName(firmwareFilePath), @"dorribex_(\d+)_(\d+)_(\d+)");
            if (version.Success)
            {
                file.firmwareRevision = string.Format("{0}.{1}.{2}", version.Groups[1], version.Groups[2], version.Groups[3]);
                file.firmwareRcRevision = "--";
            }
            file.cdc = true;
            string newFile = _device.FilePath + ".flashed";
            file.Save(newFile);
            File.Delete(_device.FilePath);
            File.Move(newFile, _device.FilePath);
        }
    }
}
