/*
 * Supplies the updater's messages from WPF resources, looked up on each read; the key itself is
 * shown when a resource is missing.
 */
using MIVIRA.Launcher.Core.Client.Localization;

namespace MIVIRA.Launcher.Wpf.Localization
{
    public class UpdaterLocalizedMessages : IUpdaterLocalizedMessages
    {
        public string NotAvailableNetwork => LocalizationHelper.Get("S.Updater.NotAvailableNetwork");
        public string NotAvailableServers => LocalizationHelper.Get("S.Updater.NotAvailableServers");
        public string LogsFileNotWritable => LocalizationHelper.Get("S.Updater.LogsFileNotWritable");
    }
}
