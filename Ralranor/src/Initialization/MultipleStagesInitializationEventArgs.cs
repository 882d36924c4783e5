/*
 * Event arguments that pair a stage with an integer Percent, both fixed at construction. Percent
 * is stored without a range check. The failure variant adds the Exception and reports Percent as
 * 0, and both the stage and the exception are checked with Ensure.ArgumentNotNull.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Initialization
{
    public class MultipleStagesInitializationEventArgs : EventArgs
    {
        public MultipleStagesInitializationEventArgs(IInitializationStage stage, int percent)
        {
            Ensure.ArgumentNotNull(stage, "stage");
            Stage = stage;
            Percent = percent;
        }

        public IInitializationStage Stage { get; private set; }

        public int Percent { get; private set; }
    }

    #region failed

    public class MultipleStagesInitializationFailureEventArgs : MultipleStagesInitializationEventArgs
    {
        public MultipleStagesInitializationFailureEventArgs(IInitializationStage stage, Exception exception)
            : base(stage, 0)
        {
            Ensure.ArgumentNotNull(exception, "exception");
            Exception = exception;
        }
        public Exception Exception { get; private set; }
    }
    #endregion
}
