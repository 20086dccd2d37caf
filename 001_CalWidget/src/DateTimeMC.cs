using System;

namespace CalWidget
{
    internal class DateTimeMC
    {
        public static DateTime Parse(string dateParam)
        {
            DateTime date;
            // Null input throws here; other text must match exactly, else FormatException.
            if (dateParam.EndsWith("Z"))
            {
                date = DateTime.ParseExact(dateParam.Remove(dateParam.Length - 1, 1), "yyyyMMddHHmmss", null);
                // Adds the current local-minus-UTC offset, not the offset at the parsed date, so
                // daylight-saving boundaries can differ.
                date += DateTime.Now - DateTime.UtcNow;
                return date;
            }
            
            return DateTime.ParseExact(dateParam, "yyyyMMddHHmmss", null);
        }

    }
}
