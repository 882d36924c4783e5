/*
 * Stores a TextMessage as a single "text" element holding its text. Reading builds a new
 * TextMessage from the Header fields plus that text.
 */
using System;
using System.Xml;

using Ralranor.Messaging.Declarations;

namespace Ralranor.Messaging.SoftwareComponent
{
  /// <summary>
  /// Provides serialize and deserialize method for text messages.
  /// </summary>
  public class TextMessagePersistor : IMessagePersistor
  {
		#region IMessagePersistor Members

    public XmlNode Serialize(IMessage message)
    {
      if (message == null || !(message is TextMessage))
        return null;

      XmlDocument xDoc = new XmlDocument();
      xDoc.AppendChild(xDoc.CreateNode(XmlNodeType.Element, "text", ""));
      xDoc.DocumentElement.InnerText = (message as TextMessage).Text;
      
			return xDoc.DocumentElement;
    }

    public IMessage Deserialize(Header header, XmlNode node)
    {
      IMessage msg = null;
      // A default Header gives null.
      if (!header.Equals(default(Header)))
      {
        string text = string.Empty;
        if (node != null && node.ChildNodes.Count != 0)
        {
          // For the "text" element, FirstChild is its text node. A missing or empty node leaves
          // the text empty.
          text = node.FirstChild.InnerText;
        }
        msg = new TextMessage(header.Sender, header.Subject, header.SentTime, header.Priority, text);
      }
      return msg;
    }

    #endregion

  }
}
