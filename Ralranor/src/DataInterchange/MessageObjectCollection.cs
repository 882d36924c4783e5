/*
 * Keeps MessageObject items on the inner list of CollectionBase in the order they were added,
 * behind a typed Add and a read-only typed indexer.
 */
using System.Collections;

namespace Ralranor.DataInterchange
{
  /// <summary>
  /// List of message objects.
  /// </summary>
  public class MessageObjectCollection : CollectionBase
  {
    public void Add(MessageObject messageObject)
    {
      InnerList.Add(messageObject);
    }

    public MessageObject this[int index]
    {
      get { return (MessageObject)InnerList[index]; }
    }
  }
}
