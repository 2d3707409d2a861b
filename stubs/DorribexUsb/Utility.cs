// Stand-in for the DorribexUsb device library (USB devices, not served by any registry): device
// time conversions. Device time counts 1/256 s since 1970-01-01 UTC.
using System;

namespace DorribexUsb
{
    /// <summary>
    /// Converts between device time and UTC. 1/256 s is 39062.5 ticks of 100 ns, so device time t
    /// is t * 78125 / 2 ticks; the conversion back rounds to the nearest 1/256 s, which makes
    /// GetDorribexTimeFromUtcDateTime(ConvertDorribexTimeToUtcDateTime(t)) == t for every t.
    /// </summary>
    public static class Utility
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly ulong MaxDeviceTime = (ulong)(DateTime.MaxValue.Ticks - Epoch.Ticks) * 2 / 78125;

        /// <summary>
        /// Never throws: a time past DateTime.MaxValue gives the last representable time.
        /// </summary>
        public static DateTime ConvertDorribexTimeToUtcDateTime(ulong time)
        {
            return Epoch.AddTicks((long)(Math.Min(time, MaxDeviceTime) * 78125 / 2));
        }

        /// <summary>
        /// The date is taken as UTC whatever its Kind; dates before 1970 give 0.
        /// </summary>
        public static ulong GetDorribexTimeFromUtcDateTime(DateTime utc)
        {
            long ticks = utc.Ticks - Epoch.Ticks;
            return ticks <= 0 ? 0 : ((ulong)ticks * 2 + 39062) / 78125;
        }
    }
}
