/*
 * Holds a minimum date and the service version string that BRUpgrade compares with and records as
 * the database version.
 */
using System;

namespace Mellelix.CommonUtilities
{
    public static class GlobalConstants
    {
        public static readonly DateTime MinimumDate = new DateTime(1900, 1, 1);
        public const string ServiceVersion = "1.0.0.0";
    }
}
