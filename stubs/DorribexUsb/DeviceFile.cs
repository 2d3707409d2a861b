// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): the
// device file that plays a USB device, and its reading and writing.
//
// Each *.json file in the folder named by the environment variable DORRIBEX_USB (default: "usb"
// beside the executable) is one plugged-in device. A file that appears is a device plugged in, one
// that goes is unplugged; to plug one in, write it under another name and rename it to *.json.
// Format (field names as below; omitted fields take the defaults shown):
// {
//   "serial": "HX000001",          USB serial
//   "location": "1-1",             USB port location (the same in CDC and bootloader mode)
//   "cdc": true,                   true: normal (CDC) mode; false: bootloader (HID) mode
//   "model": "", "hardwareRevision": "", "firmwareRevision": "",   e.g. "HX1", "B", "1.2.0"
//   "firmwareRcRevision": "--",    "--" means no RC revision
//   "batteryLevel": 0,             percent
//   "defaultUser": 4294967295,     user id; uint.MaxValue means none
//   "clock": 0,                    device time: 1/256 s since 1970-01-01 UTC
//   "sessions": [ {
//     "userId": 2, "start": 0, "end": 0,   start and end in device time
//     "softwareId": "", "softwareProtocol": 0, "deviceUid": "", "firmware": "1.2.0",
//     "corruption": "None",        None, BadCRC or BadHeader
//     "pages": [ "<base64 of 512 bytes>", ... ],
//     "crc": 0 } ]                 CRC-32 (zlib's crc32) of the session's pages in order
// }
// Pages are numbered across the device from 0, in file order: a session's pages are StartPage
// through EndPage inclusive, and GetPage(n) returns page n. A session without pages has
// EndPage == StartPage; so does a one-page session, which SessionsStorer therefore skips as empty.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorribexUsb
{
    /// <summary>
    /// The contents of one device file. All reads and writes go through Load, Read, Save and
    /// Update, which share one lock so a read never sees a half-written file from this process.
    /// </summary>
    public class DeviceFile
    {
        private static readonly object FileLock = new object();
        // The parsed file by path, with the last write time and length it was parsed at.
        private static readonly Dictionary<string, Tuple<DateTime, long, DeviceFile>> Cache = new Dictionary<string, Tuple<DateTime, long, DeviceFile>>();

        public string serial { get; set; } = "";
        public string location { get; set; } = "";
        public bool cdc { get; set; }
        public string model { get; set; } = "";
        public string hardwareRevision { get; set; } = "";
        public string firmwareRevision { get; set; } = "";
        public string firmwareRcRevision { get; set; } = "--";
        public uint batteryLevel { get; set; }
        public uint defaultUser { get; set; } = uint.MaxValue;
        public ulong clock { get; set; }
        public List<DeviceFileSession> sessions { get; set; } = new List<DeviceFileSession>();

        /// <summary>
        /// The folder holding the device files: DORRIBEX_USB, or "usb" beside the executable.
        /// </summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("DORRIBEX_USB");
                return string.IsNullOrEmpty(folder) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "usb") : folder;
            }
        }

        /// <summary>
        /// Reads a device file; throws when it is missing (the device is unplugged).
        /// </summary>
        public static DeviceFile Load(string path)
        {
            lock (FileLock)
            {
                return JsonConvert.DeserializeObject<DeviceFile>(File.ReadAllText(path));
            }
        }

        /// <summary>
        /// The file as Load gives it, parsed again only when it changed on disk, so reading a page
        /// costs no more than looking it up. The instance is shared: callers only read it.
        /// </summary>
        public static DeviceFile Read(string path)
        {
            lock (FileLock)
            {
                var info = new FileInfo(path);
                Tuple<DateTime, long, DeviceFile> cached;
                if (info.Exists && Cache.TryGetValue(path, out cached) && cached.Item1 == info.LastWriteTimeUtc && cached.Item2 == info.Length)
                    return cached.Item3;
                DeviceFile file = Load(path);
                Cache[path] = Tuple.Create(info.LastWriteTimeUtc, info.Length, file);
                return file;
            }
        }

        /// <summary>
        /// Writes the file in place, so the folder sees no file come or go.
        /// </summary>
        public void Save(string path)
        {
            lock (FileLock)
            {
                Cache.Remove(path);
                File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        /// <summary>
        /// Loads the file, applies the change and saves it, as one step.
        /// </summary>
        public static void Update(string path, Action<DeviceFile> change)
        {
            lock (FileLock)
            {
                DeviceFile file = Load(path);
                change(file);
                file.Save(path);
            }
        }
    }

    /// <summary>
    /// One session as the device file holds it.
    /// </summary>
    public class DeviceFileSession
    {
        public uint userId { get; set; }
        public ulong start { get; set; }
        public ulong end { get; set; }
        public string softwareId { get; set; } = "";
        public int softwareProtocol { get; set; }
        public string deviceUid { get; set; } = "";
        public string firmware { get; set; } = "";
        [JsonConverter(typeof(StringEnumConverter))]
        public SessionCorruptionType corruption { get; set; }
        public List<string> pages { get; set; } = new List<string>();
        public uint crc { get; set; }
    }
}
