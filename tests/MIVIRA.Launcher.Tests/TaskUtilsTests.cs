/*
 * Pins the retry contract of TaskUtils.GetWithRetry: a retry count of 2 allows three calls in all,
 * after which the same exception object is rethrown. A call that succeeds on the third try returns
 * its value, here 7, and a retry predicate that rejects the exception stops after the first call.
 */
using MIVIRA.Launcher.Utils;

namespace MIVIRA.Launcher.Tests;

public class TaskUtilsTests
{
    [Fact]
    public void GetWithRetryRunsRetryCountPlusOneTimesThenRethrowsTheOriginalException()
    {
        var failure = new InvalidOperationException();
        int attempts = 0;

        var thrown = Assert.Throws<InvalidOperationException>(() => TaskUtils.GetWithRetry<int>(() => { attempts++; throw failure; }, 2));

        Assert.Same(failure, thrown);
        Assert.Equal(3, attempts);

        attempts = 0;
        Assert.Equal(7, TaskUtils.GetWithRetry(() => ++attempts < 3 ? throw failure : 7, 2));
    }

    [Fact]
    public void GetWithRetryStopsWhenRetryFuncRefusesTheException()
    {
        int attempts = 0;

        Assert.Throws<TimeoutException>(() => TaskUtils.GetWithRetry<int>(() => { attempts++; throw new TimeoutException(); }, 5,
            retryFunc: exception => exception is not TimeoutException));

        Assert.Equal(1, attempts);
    }
}
