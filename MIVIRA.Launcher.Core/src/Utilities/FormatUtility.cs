/*
 * Formats byte counts with decimal, 1000-based units up to TB.
 */
using System.Globalization;

namespace MIVIRA.Launcher.Core.Utilities
{
    public static class FormatUtility
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        public static string FormatSizeDecimal(long bytes, int decimals)
        {
            double size = bytes;
            int unit = 0;

            // E.g. 1500000 bytes with 1 decimal: two divisions give 1.5 with unit MB, so 1.5 MB;
            // invariant culture keeps the dot.
            while (size >= 1000 && unit < Units.Length - 1)
            {
                size /= 1000;
                unit++;
            }

            return size.ToString("F" + decimals, CultureInfo.InvariantCulture) + " " + Units[unit];
        }
    }
}
