using System;
using System.Globalization;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="Utilities" />
    /// </summary>
    internal static class Utilities
    {
        /// <summary>
        /// The ParseCosmosDateTime
        /// </summary>
        /// <param name="dateTime">The dateTime<see cref="string"/></param>
        /// <returns>The <see cref="DateTime"/></returns>
        internal static DateTime ParseCosmosDateTime(this string dateTime)
        {
            dateTime = dateTime.Replace("PDT", "-0700");
            dateTime = dateTime.Replace("PST", "-0800");
            return DateTime.ParseExact(dateTime, "yyyy-MM-dd HH:mm:ss.FFF K", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The ParseCosmosDateTime
        /// </summary>
        /// <param name="dateTime">The dateTime<see cref="string"/></param>
        /// <param name="defaultTime">The defaultTime<see cref="DateTime"/></param>
        /// <returns>The <see cref="DateTime"/></returns>
        internal static DateTime ParseCosmosDateTime(this string dateTime, DateTime defaultTime)
        {
            if (dateTime.Equals("never"))
                return defaultTime;
            else
                return ParseCosmosDateTime(dateTime);
        }

        /// <summary>
        /// The ParseCosmosDateTime
        /// </summary>
        /// <param name="dateTime">The dateTime<see cref="string"/></param>
        /// <param name="defaultTimeForLongAgo">The defaultTimeForLongAgo<see cref="DateTime"/></param>
        /// <param name="defaultTimeForNever">The defaultTimeForNever<see cref="DateTime"/></param>
        /// <returns>The <see cref="DateTime"/></returns>
        internal static DateTime ParseCosmosDateTime(this string dateTime, DateTime defaultTimeForLongAgo, DateTime defaultTimeForNever)
        {
            if (dateTime.Equals("never"))
                return defaultTimeForNever;
            else if (dateTime.Equals("longago"))
                return defaultTimeForLongAgo;
            else
                return ParseCosmosDateTime(dateTime);
        }
    }
}
