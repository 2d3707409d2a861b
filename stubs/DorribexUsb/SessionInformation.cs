// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): a session
// as the device lists it, built from a session of the device file (DeviceFile.cs).
using System;
using System.IO;
using System.Text;

namespace DorribexUsb
{
    /// <summary>
    /// A recorded session on the device.
    /// </summary>
    public class SessionInformation
    {
        internal SessionInformation(DeviceFileSession session, uint startPage)
        {
            SessionId = new DorribexSessionId(session);
            CorruptionType = session.corruption;
            PageCount = (uint)session.pages.Count;
            StartPage = startPage;
            EndPage = PageCount == 0 ? startPage : startPage + PageCount - 1;
            StartTimestamp = session.start;
            EndTimestamp = session.end;
            Crc = session.crc;
        }

        public DorribexSessionId SessionId { get; }
        public bool Corrupted
        {
            get { return CorruptionType != SessionCorruptionType.None; }
        }
        public SessionCorruptionType CorruptionType { get; }
        /// <summary>
        /// First page; the session's pages are StartPage through EndPage inclusive.
        /// </summary>
        public uint StartPage { get; }
        public uint EndPage { get; }
        public uint PageCount { get; }
        /// <summary>
        /// Device time, 1/256 s since 1970-01-01 UTC.
        /// </summary>
        public ulong StartTimestamp { get; }
        public ulong EndTimestamp { get; }
        /// <summary>
        /// The CRC-32 the device recorded for the session's pages.
        /// </summary>
        internal uint Crc { get; }

        public override string ToString()
        {
            return string.Format("User:{0}, Start:{1}, End:{2}, Pages:{3}-{4} ({5}), Corruption:{6}", SessionId.UserId,
                Utility.ConvertDorribexTimeToUtcDateTime(StartTimestamp), Utility.ConvertDorribexTimeToUtcDateTime(EndTimestamp),
                StartPage, EndPage, PageCount, CorruptionType);
        }
    }

    /// <summary>
    /// What identifies a session: who recorded it, with which software, on which device and firmware.
    /// </summary>
    public class DorribexSessionId
    {
        internal DorribexSessionId(DeviceFileSession session)
        {
            UserId = session.userId;
            SoftwareId = session.softwareId;
            SoftwareProtocol = session.softwareProtocol;
            DeviceUid = session.deviceUid.PadRight(16, '\0');
            string[] parts = session.firmware.Split('.');
            Firmware = new DorribexFirmwareVersion(Part(parts, 0), Part(parts, 1), Part(parts, 2));
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(UserId);
                writer.Write(SoftwareProtocol);
                writer.Write(new[] { Firmware.Major, Firmware.Minor, Firmware.SubMinor });
                writer.Write(Encoding.ASCII.GetBytes(SoftwareId.PadRight(16, '\0')));
                writer.Write(Encoding.ASCII.GetBytes(DeviceUid));
                writer.Flush();
                RawBytes = stream.ToArray();
            }
        }

        public string SoftwareId { get; }
        /// <summary>
        /// NUL-padded to 16 characters.
        /// </summary>
        public string DeviceUid { get; }
        public DorribexFirmwareVersion Firmware { get; }
        public int SoftwareProtocol { get; }
        public uint UserId { get; }
        /// <summary>
        /// The session id as the device sends it: user id, protocol (4 bytes each, little-endian),
        /// firmware (3 bytes), software id and device uid (16 ASCII bytes each, NUL-padded).
        /// </summary>
        public byte[] RawBytes { get; }

        private static byte Part(string[] parts, int index)
        {
            byte value;
            return index < parts.Length && byte.TryParse(parts[index], out value) ? value : (byte)0;
        }
    }

    /// <summary>
    /// The firmware a session was recorded with.
    /// </summary>
    public class DorribexFirmwareVersion
    {
        public DorribexFirmwareVersion(byte major, byte minor, byte subMinor)
        {
            Major = major;
            Minor = minor;
            SubMinor = subMinor;
        }

        public byte Major { get; }
        public byte Minor { get; }
        public byte SubMinor { get; }
    }

    /// <summary>
    /// Why the device reports a session as corrupted.
    /// </summary>
    public enum SessionCorruptionType
    {
        None,
        BadCRC,
        BadHeader
    }
}
