/*
 * Slide destination; its name, Launcher, goes into the slides query.
 */
namespace MIVIRA.Launcher.Wpf.Models
{
    public enum AdvertisementDestination
    {
        Launcher
    }
}
