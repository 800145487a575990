using System;
using System.Threading;

namespace MIVIRA.Launcher.Wpf.Desktop
{
    public static class MutexHelper
    {
        // The owned mutex, or null when another holder keeps it past the timeout.
        public static Mutex CreateApplicationMutex(string name, TimeSpan timeout)
        {
            var mutex = new Mutex(false, name);

            try
            {
                if (mutex.WaitOne(timeout))
                    return mutex;
            }
            catch (AbandonedMutexException)
            {
                // The last holder exited without releasing it; this thread owns it now.
                return mutex;
            }

            mutex.Dispose();
            return null;
        }

        public static void ReleaseApplicationMutex(Mutex mutex)
        {
            mutex.ReleaseMutex();
            mutex.Dispose();
        }
    }
}
