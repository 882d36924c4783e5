namespace Ralranor.Applications
{
  /// <summary>
  /// Defines an enumeration of the exit codes of an application.
  /// </summary>
  public enum ApplicationExitCode
  {
    /// <summary>
    /// The values are implicit, starting at 0, so reordering them changes the numbers.
    /// </summary>
    ApplicationExit,
    SystemReboot,
    ApplicationRestart,
    SystemShutdown,
    SystemSuspendSystemReboot,
    SystemColdReboot,
    ApplicationError
  }
}
