using System;

namespace CalWidget
{
    internal class DateTimeMC
    {
        /// <summary>
        /// Needs fourteen digits, year to second, optionally ending in Z; other shapes throw
        /// FormatException.
        /// </summary>
        public static DateTime Parse(string dateParam)
        {
            DateTime date;
            // A trailing Z marks UTC, so it is stripped before parsing and the result converted to
            // local time.
            if (dateParam.EndsWith("Z"))
            {
                date = DateTime.ParseExact(dateParam.Remove(dateParam.Length - 1, 1), "yyyyMMddHHmmss", null);
                // The offset in force at the parsed date, daylight saving included.
                return DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime();
            }
            
            // Without Z there is no conversion, and the kind stays Unspecified.
            return DateTime.ParseExact(dateParam, "yyyyMMddHHmmss", null);
        }

    }
}
