/*
 * User-facing texts the updater needs for network, server and log-file failures.
 */
namespace MIVIRA.Launcher.Core.Client.Localization
{
    public interface IUpdaterLocalizedMessages
    {
        string NotAvailableNetwork { get; }
        string NotAvailableServers { get; }
        string LogsFileNotWritable { get; }
    }
}
