namespace Ralranor.Scheduler
{
    /// <summary>
    /// Wird beim Start eines Jobs aufgerufen; args.Cancel verhindert den Lauf.
    /// </summary>
    public delegate void StartUpEventHandler(object sender, JobEventArgs args);
}
