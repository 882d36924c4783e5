namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// The code names no value; these three are the plain scale of a priority.
  /// </summary>
  public enum MessagePriority
  {
    Low,
    Normal,
    High
  }
}
