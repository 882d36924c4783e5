using System.Collections;

namespace Ralranor.DataInterchange
{
    /// <summary>
    /// Liste von Meldungen in der Reihenfolge des Einfügens.
    /// </summary>
    public class MessageObjectCollection : CollectionBase
    {
        public MessageObject this[int index]
        {
            get { return (MessageObject)InnerList[index]; }
        }

        public int Add(MessageObject messageObject)
        {
            return InnerList.Add(messageObject);
        }
    }
}
