/*
 * Sends one telemetry event per call through the client service, named after the method, with a
 * text detail: the action or window name, "destination/slideId" such as "news/3", or empty for
 * sign-in and sign-out.
 */
namespace MIVIRA.Launcher.Wpf.Utilities
{
    public static class Telemetry
    {
        public static void ActionInvoked(string action)
        {
            App.ClientService.SendTelemetry(nameof(ActionInvoked), action);
        }

        public static void SlideClicked(int slideId, string destination)
        {
            App.ClientService.SendTelemetry(nameof(SlideClicked), $"{destination}/{slideId}");
        }

        public static void WindowShown(string window)
        {
            App.ClientService.SendTelemetry(nameof(WindowShown), window);
        }

        public static void UserLogged()
        {
            App.ClientService.SendTelemetry(nameof(UserLogged), string.Empty);
        }

        public static void UserLoggedOut()
        {
            App.ClientService.SendTelemetry(nameof(UserLoggedOut), string.Empty);
        }
    }
}
