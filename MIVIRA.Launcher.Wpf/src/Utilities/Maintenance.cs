/*
 * Fetches the maintenance window synchronously into static state. NewContent turns true whenever
 * the start or end changes and is never reset here. Expected is true while the start lies ahead,
 * and InProgress while now is between start and end inclusive.
 */
using System;

namespace MIVIRA.Launcher.Wpf.Utilities
{
    // The announced maintenance, as last read from the API.
    public static class Maintenance
    {
        public static bool Expected { get; private set; }
        public static bool InProgress { get; private set; }
        public static bool NewContent { get; set; }
        public static DateTime StartDate { get; private set; }
        public static DateTime EndDate { get; private set; }

        public static void ParseContentToConfig()
        {
            var content = App.ClientService.GetMaintenance().GetAwaiter().GetResult();
            // No content gives default dates, so a first empty answer leaves NewContent false.
            var startDate = content?.StartDate ?? default(DateTime);
            var endDate = content?.EndDate ?? default(DateTime);

            if (startDate != StartDate || endDate != EndDate)
                NewContent = true;

            StartDate = startDate;
            EndDate = endDate;

            var now = DateTime.Now;
            Expected = content != null && now < startDate;
            InProgress = content != null && now >= startDate && now <= endDate;
        }
    }
}
