using System.Xml;

namespace Ralranor.Messaging.Declarations
{
  /// <summary>
  /// Turns one kind of message into XML and back; the header carries the common fields.
  /// </summary>
  public interface IMessagePersistor
  {
    XmlNode Serialize(IMessage message);

    IMessage Deserialize(Header header, XmlNode node);
  }
}
