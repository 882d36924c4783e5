/*
 * Contract for collecting message texts, each optionally with a sub text, a ResultTypes outcome
 * and a group id. The collected messages can be read back as a collection or written to a file,
 * and separate counters report errors, warnings and successes.
 */
namespace Ralranor.DataInterchange
{
  public interface IMessageManager
  {
    void Add(string messageText);
    void Add(string messageText, int groupId);
    void Add(string messageText, string subMessageText);
    void Add(string messageText, string subMessageText, int groupId);
    void Add(string messageText, string subMessageText, ResultTypes result);
    void Add(string messageText, string subMessageText, ResultTypes result, int groupId);
    MessageObjectCollection GetMessages();

    void WriteMessages(string fileName);

    // Get for Feedback
    int ErrorCounter  { get; }
    int WarningCounter { get; }
    int SuccessCounter { get; }
  } ;
}
