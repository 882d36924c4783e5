namespace Ralranor.Scheduler
{
    /// <summary>
    /// External startet zusätzlich das Programm AppName des Jobs als Kindprozess.
    /// </summary>
    public enum ExecutionTypes
    {
        Default,
        External
    }
}
