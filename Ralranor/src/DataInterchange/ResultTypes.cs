/*
 * Outcome codes for messages, matching the three IMessageManager counters.
 */
namespace Ralranor.DataInterchange
{
  public enum ResultTypes
  {
    Success = 0,
    Error = 1,
    Warning = 2
  }
}
