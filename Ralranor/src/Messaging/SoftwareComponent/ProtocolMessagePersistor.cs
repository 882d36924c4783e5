/*
 * Converts a ProtocolMessage's log entries to and from XML. Serialize builds a "logs" element with
 * one "log" child per entry, whose children are level, time, source, text and force in that order.
 * Deserialize reads those children by position, so the two methods must keep the same order.
 * Sender, subject, time and priority are not in this XML and come from the Header passed in.
 */
using System;
using System.Globalization;
using System.Xml;
using Ralranor.Messaging.Declarations;
using Ralranor.Log;

namespace Ralranor.Messaging.SoftwareComponent
{
  #region ProtocolMessagePersistor
  public class ProtocolMessagePersistor : IMessagePersistor
  {
    #region IMessagePersistor Members

    public XmlNode Serialize(IMessage message)
    {
      if (message == null || !(message is ProtocolMessage))
        return null;

      XmlDocument xDoc = new XmlDocument();
      // The returned node belongs to this new XmlDocument, so putting it into another document
      // needs ImportNode.
      XmlNode xnode = xDoc.CreateNode(XmlNodeType.Element, "logs","");
			XmlNode xnlogitem;
      xDoc.AppendChild(xnode);

      if ((message as ProtocolMessage).Logs != null)
      {
        XmlElement element;
        foreach (LogMessage lm in (message as ProtocolMessage).Logs)
        {
          xnlogitem = xDoc.CreateNode(XmlNodeType.Element, "log", "");
          element = xDoc.CreateElement("level");
          // Deserialize matches this text, ignoring case, against DEBUG, ERROR, INFO and WARNING.
          element.InnerText = lm.Level.ToString();
					if(xnlogitem!=null)
						xnlogitem.AppendChild(element);

          element = xDoc.CreateElement("time");
          // Time is written in the round-trip format, so it reads back whole under any culture.
          element.InnerText = lm.Time.ToString("o", CultureInfo.InvariantCulture);
					if(xnlogitem!=null)
						xnlogitem.AppendChild(element);

          element = xDoc.CreateElement("source");
          element.InnerText = lm.Source;
					if(xnlogitem!=null)
						xnlogitem.AppendChild(element);

          element = xDoc.CreateElement("text");
          element.InnerText = lm.Text;
					if(xnlogitem!=null)
            xnlogitem.AppendChild(element);

          element = xDoc.CreateElement("force");
          // On reading, only the text "false" in any case gives false, and anything else gives
          // true.
          element.InnerText = lm.Force.ToString();
					
					if(xnlogitem!=null)
            xnlogitem.AppendChild(element);

  				xDoc.DocumentElement.AppendChild(xnlogitem);
        }
      }

      return xDoc.DocumentElement;
		}

    public IMessage Deserialize(Header header, XmlNode node)
    {
      // Declared outside the loop, so an unrecognized level keeps the previous entry's level, or
      // Error for the first entry.
      LogLevel logLevel = LogLevel.Error;
      bool forceLog;
      LogMessageCollection logMessageCollection = new LogMessageCollection();

      // A default Header yields null without reading the node.
      if (header.Equals(default(Header))) return null;

      try
      {
        if (node != null)
        {
          foreach (XmlNode n in node.ChildNodes)
          {
            // Log elements with no children are skipped.
            if (n.ChildNodes.Count == 0) continue;

            switch (n.ChildNodes[0].InnerText.ToUpper())
            {
              case "DEBUG":
                {
                  logLevel = LogLevel.Debug;
                  break;
                }
              case "ERROR":
                {
                  logLevel = LogLevel.Error;
                  break;
                }
              case "INFO":
                {
                  logLevel = LogLevel.Info;
                  break;
                }
              case "WARNING":
                {
                  logLevel = LogLevel.Warning;
                  break;
                }
            }

            // The XmlNodeList indexer returns null for a missing index, so an entry with fewer
            // than five children causes a NullReferenceException. It is caught below, and the
            // whole result is null.
            forceLog = n.ChildNodes[4].InnerText.ToUpper() == "FALSE" ? false : true;

            // RoundtripKind keeps the DateTimeKind written by the "o" format. Malformed time text
            // raises a FormatException, which is not caught here.
            LogMessage lm = new LogMessage(DateTime.Parse(n.ChildNodes[1].InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind), 
              logLevel, forceLog, n.ChildNodes[2].InnerText, n.ChildNodes[3].InnerText,
							LoggerSkeleton.UnknownDiffToLastLogMessage, LogUtilities.GetCurrentThreadId());
            logMessageCollection.Add(lm);
          }
        }
      }
      catch (NullReferenceException)
      {
        return null;
      }

      return new ProtocolMessage(header.Sender, header.Subject, header.SentTime, header.Priority, logMessageCollection);
    }

    #endregion
  }
  #endregion
}
