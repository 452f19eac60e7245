using System;

namespace Math.Shared.Service
{
    public static class Extensions
    {
        /// <summary>
        /// The server counts time in seconds since the Unix epoch, in UTC.
        /// </summary>
        public static DateTime ServerTimeToLocal(long seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }
    }
}
