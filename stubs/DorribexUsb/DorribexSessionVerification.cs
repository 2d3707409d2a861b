// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): the CRC
// check of a downloaded session.
namespace DorribexUsb
{
    /// <summary>
    /// Computes a CRC-32 (zlib's crc32) over the pages fed and compares it with the CRC the device
    /// recorded for the session. With no session (null) there is nothing to compare, so the check
    /// never passes.
    /// </summary>
    public class DorribexSessionVerification
    {
        private static readonly uint[] Table = BuildTable();
        private readonly SessionInformation _session;
        private uint _crc;

        public DorribexSessionVerification(SessionInformation session)
        {
            _session = session;
            Reset();
        }

        public void Reset()
        {
            _crc = 0xFFFFFFFF;
        }

        public void FeedPage(byte[] page)
        {
            foreach (byte b in page)
                _crc = Table[(_crc ^ b) & 0xFF] ^ (_crc >> 8);
        }

        /// <summary>
        /// 1 when the pages fed match the session's CRC, 0 otherwise.
        /// </summary>
        public int IsValid()
        {
            return _session != null && _session.Crc == ~_crc ? 1 : 0;
        }

        /// <summary>
        /// The CRC the device recorded for the session (0 without a session).
        /// </summary>
        public int CrcCode()
        {
            return _session == null ? 0 : unchecked((int)_session.Crc);
        }

        /// <summary>
        /// The CRC of the pages fed since the last Reset.
        /// </summary>
        public int CrcValue()
        {
            return unchecked((int)~_crc);
        }

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }
    }
}
