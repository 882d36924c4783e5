/*
 * Arguments for a stage's Init. The Cancel flag from CancelEventArgs starts false, and a progress
 * callback is checked with Ensure.ArgumentNotNull and fixed at construction by its private setter.
 */
using System.ComponentModel;
using Ralranor.Infrastructure;

namespace Ralranor.Initialization
{
    public class InitializationStageEventArgs : CancelEventArgs
    {
        public InitializationStageEventArgs(A<object, ProgressChangedEventArgs> progressChangedAction)
            : base(false)
        {
            Ensure.ArgumentNotNull(progressChangedAction, "progressChangedAction");
            ProgressChangedAction = progressChangedAction;
        }

        public A<object, ProgressChangedEventArgs> ProgressChangedAction { get; private set; }
    }
}
