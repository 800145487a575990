/*
 * Immutable progress snapshot; UpdatingContext fills both counts with bytes of the current
 * download batch.
 */
namespace MIVIRA.Launcher.Core.Client.Progresses
{
    public class UpdateProgress
    {
        public UpdateProgress(long currentSteps, long totalSteps)
        {
            CurrentSteps = currentSteps;
            TotalSteps = totalSteps;
        }

        public long CurrentSteps { get; }
        public long TotalSteps { get; }
    }
}
