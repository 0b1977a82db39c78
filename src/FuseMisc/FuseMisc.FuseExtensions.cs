/*
 * Converts between DateTime values and whole seconds since 1970-01-01 UTC.
 */
using System;

namespace FuseMisc
{
	public static class FuseExtensions
	{
		private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		
		public static long ToUnixTimestamp(this DateTime dateTime)
		{
			// Local times are converted to UTC first. Utc and Unspecified values are used as they
			// are. The cast drops any fractional second, so 00:01:30.9 UTC on 1970-01-01 gives 90.
			return (long)((dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime) - FuseExtensions.unixEpoch).TotalSeconds;
		}
		
		public static DateTime ToDateTime(this long timestamp)
		{
			// The result is always a Utc DateTime. A negative timestamp gives a time before 1970.
			return FuseExtensions.unixEpoch.AddSeconds((double)timestamp);
		}
	}
}
