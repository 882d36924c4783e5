/*
 * Integer codes for system shutdown failures; no member has the value 1.
 */
namespace Ralranor.Applications
{
  public enum SystemShutdownFailure
  {
    None = 0,
    Watchdog = 2,
    PowerFailed = 3,
    Unknown = 4
  }
}
