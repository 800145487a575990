/*
 * Runs the registered update steps in order, raising PerformedStep after each one and stopping
 * once the context reports busy resources.
 */
using System;
using System.Collections.Generic;

namespace MIVIRA.Launcher.Core.Client
{
    public class UpdateRunner
    {
        private readonly List<UpdateStep> _steps = new List<UpdateStep>();
        private readonly UpdatingContext _context;

        internal UpdateRunner(UpdatingContext context)
        {
            _context = context;
        }

        public event EventHandler<UpdateStep> PerformedStep;

        internal void Register(UpdateStep step)
        {
            _steps.Add(step);
        }

        internal void Run()
        {
            foreach (var step in _steps)
            {
                step.Run();
                PerformedStep?.Invoke(this, step);

                // Checked after the event, so listeners still see the step that left files busy;
                // the remaining steps are skipped.
                if (_context.IsDirty(out _, out _))
                    return;
            }
        }
    }
}
