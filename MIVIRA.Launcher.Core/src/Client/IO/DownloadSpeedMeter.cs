/*
 * Counts downloaded bytes between ticks; Interlocked lets download threads add while Tick swaps
 * the count to zero and publishes it.
 */
using System.Threading;

namespace MIVIRA.Launcher.Core.Client.IO
{
    public class DownloadSpeedMeter
    {
        private long _bytesSinceTick;

        public long BytesPerSecond { get; private set; }

        public void AddBytes(long bytes)
        {
            Interlocked.Add(ref _bytesSinceTick, bytes);
        }

        // Called once a second.
        public void Tick()
        {
            BytesPerSecond = Interlocked.Exchange(ref _bytesSinceTick, 0);
        }
    }
}
