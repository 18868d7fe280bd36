using System;
using System.Globalization;

namespace SYTAREX.Services
{
    public static class SafeDataCaster
    {
        /// <summary>
        /// A DateTime is returned as it is; null or DBNull give DateTime.MinValue; a number is a date
        /// written yyyyMMdd (20240131 is 31 January 2024); text is parsed.
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            if (value == null || value == DBNull.Value)
                return DateTime.MinValue;
            if (value is DateTime)
                return (DateTime)value;
            if (value is string)
                return DateTime.Parse((string)value, CultureInfo.CurrentCulture);
            return DateTime.ParseExact(Convert.ToInt64(value).ToString("00000000"), "yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
