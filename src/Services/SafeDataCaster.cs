using System;
using System.Globalization;

namespace SYTAREX.Services
{
    public static class SafeDataCaster
    {
        /// <summary>
        /// A DateTime is returned as it is; null or DBNull give DateTime.MinValue; a number is a date
        /// written yyyyMMdd (20240131 is 31 January 2024); text is parsed. A number or text that is
        /// no date (0 for "no date", say) gives DateTime.MinValue too.
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            DateTime date;
            if (value == null || value == DBNull.Value)
                return DateTime.MinValue;
            if (value is DateTime)
                return (DateTime)value;
            if (value is string)
                return DateTime.TryParse((string)value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
            return DateTime.TryParseExact(Convert.ToInt64(value).ToString("00000000"), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }
    }
}
