/*
 * Declares a job's run-time kinds; Syncron is the only value.
 */
namespace Ralranor.Scheduler
{
    public enum RuntimeTypes
    {
        Syncron
    }
}
