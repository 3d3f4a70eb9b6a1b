/*
 * Converts between DateTime and whole seconds since the Unix epoch in UTC. Null converts to 0, and
 * fractional seconds are cut off, so 1.9 seconds past the epoch gives 1.
 */
using System;

namespace Dalneto.Controls.Utils
{
    public static class UnixTimeDateTimeConverter
    {
      public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long ToUnixTime(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return 0;
            }
            var dt = dateTime.Value;
            dt = dt.ToUniversalTime();
            return (long)(dt.Subtract(UnixEpoch)).TotalSeconds;
        }

        public static DateTime FromUnixTime(this long unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime);
        }
    }
}
