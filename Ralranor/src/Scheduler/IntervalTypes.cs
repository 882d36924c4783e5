namespace Ralranor.Scheduler
{
    /// <summary>
    /// Abstand zum nächsten Start eines Jobs; Default nimmt Job.Replay.
    /// </summary>
    public enum IntervalTypes
    {
        Default,
        Daily,
        Weekly,
        Monthly,
        Annual
    }
}
