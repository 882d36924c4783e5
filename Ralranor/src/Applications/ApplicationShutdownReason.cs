namespace Ralranor.Applications
{
  /// <summary>
  /// Defines an enumeration used by the <see cref="ApplicationManager"/> to define
  /// the shutdown reason for the application to shutdown.
  /// </summary>
  public enum ApplicationShutdownReason
  {
    /// <summary>
    /// Unknown is 0 and is the default. Values are implicit, so add new members at the end to keep
    /// the existing numbers.
    /// </summary>
    Unknown,
    UserRequestedApplicationShutdown,
    UserRequestedSystemShutdown,
    UserRequestedSystemReboot,
    ScheduledSystemShutdown,
    ScheduledSystemReboot,
    SystemUpdate,
    SoftwareUpdate,
    MasterSystemUnreachable,
    MasterSystemRequestedShutdown,
    VehicleIgnitionOff,
    InitFailure,
    Failure,
    RestartTest,
    EnvironmentSwitch,
    UserLoginFailure,
    UserLoginAborted,
    LanguageSwitch,
    UserRequestedApplicationRestart
  }
}
