/*
 * Deinit arguments add nothing to InitializationStageEventArgs, so the progress callback and
 * Cancel flag behave identically.
 */
using System.ComponentModel;
using Ralranor.Infrastructure;

namespace Ralranor.Initialization
{
    public class DeinitializationStageEventArgs : InitializationStageEventArgs
    {
        public DeinitializationStageEventArgs(A<object, ProgressChangedEventArgs> progressChangedAction)
            : base(progressChangedAction) { }
    }
}
