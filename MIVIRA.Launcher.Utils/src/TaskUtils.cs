/*
 * Runs a delegate synchronously and, when it throws, sleeps and calls it again until the retry
 * budget runs out or the filter declines the exception, then rethrows that exception.
 */
using System;
using System.Threading;

namespace MIVIRA.Launcher.Utils
{
    /// <summary>
    /// 任务工具
    /// </summary>
    public class TaskUtils
    {
        /// <summary>
        /// 同步重试，job必须为幂等方法
        /// </summary>
        public static T GetWithRetry<T>(Func<T> func,
            int retryCount = 1, TimeSpan retryDelay = default(TimeSpan),
            Func<Exception, bool> retryFunc = null)
        {
            if (retryCount < 0)
            {
                retryCount = 0;
            }

            if (retryDelay < TimeSpan.Zero)
            {
                retryDelay = TimeSpan.FromMilliseconds(30);
            }

            // Total attempts are retryCount plus one: the default 1 gives two calls, and a clamped
            // 0 gives a single call.
            while (retryCount > -1)
            {
                try
                {
                    return func.Invoke();
                }
                catch (Exception ex)
                {
                    retryCount--;

                    // The bare throw keeps the original stack trace.
                    if (retryCount < 0 ||
                        (retryFunc != null && !retryFunc(ex)))
                    {
                        throw;
                    }
                }

                // The default delay is zero, so this sleep only yields the time slice.
                Thread.Sleep(retryDelay);
            }

            return default(T);
        }
    }
}
