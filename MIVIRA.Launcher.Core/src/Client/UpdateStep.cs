/*
 * Base for steps that share one UpdatingContext; Run is internal, so only code in this assembly
 * can call it.
 */
namespace MIVIRA.Launcher.Core.Client
{
    public abstract class UpdateStep
    {
        protected UpdateStep(UpdatingContext context)
        {
            Context = context;
        }

        protected UpdatingContext Context { get; }

        internal abstract void Run();
    }
}
