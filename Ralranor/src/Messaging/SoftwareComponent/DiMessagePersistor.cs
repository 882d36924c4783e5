/*
 * Converts DiMessage instances to an XML element and back. Serialize writes a dimessage root with
 * resulttype and partstep children, then flattens the MessageObject tree depth-first into sibling
 * msgobject elements, each tagged with its nesting level. Deserialize walks those children in
 * document order and rebuilds the tree from the level values. Sender, subject, time and priority
 * come from the supplied Header, not from the XML.
 */
using System;
using System.Xml;

using Ralranor.Messaging.Declarations;
using Ralranor.DataInterchange;

namespace Ralranor.Messaging.SoftwareComponent
{
	public class DiMessagePersistor : IMessagePersistor
	{
		#region IMessagePersistor Members
		public XmlNode Serialize(IMessage message)
		{
			// Null or any IMessage that is not a DiMessage yields null.
			if (message == null || !(message is DiMessage)) 
			{
				return null;
			}
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.AppendChild(xmlDoc.CreateElement("dimessage"));
			XmlElement xmlElem;

			// resulttype
			xmlElem = xmlDoc.CreateElement("resulttype");
			xmlElem.InnerText = ((DiMessage)message).Result.ToString();
			xmlDoc.DocumentElement.AppendChild(xmlElem);

			// partstep
			xmlElem = xmlDoc.CreateElement("partstep");
			xmlElem.InnerText = ((DiMessage)message).PartStep;
			xmlDoc.DocumentElement.AppendChild(xmlElem);

			if (((DiMessage)message).Messages != null)
			{
				foreach (MessageObject msgO in ((DiMessage)message).Messages)
				{
					SerializeMessageObject(ref xmlDoc, msgO, 0);
				}
			}
			return xmlDoc.DocumentElement;
		}

		// Serialize the complete MessageObject hierarchie
		private void SerializeMessageObject(ref XmlDocument xmlDoc, MessageObject messageObject, int level)
		{
			if (messageObject == null) 
			{
				return;
			}
			XmlElement xmlNode = xmlDoc.CreateElement("msgobject");
			// Every entry, however deep, is appended to the root, not to its parent's element.
			// Parents come before their children, and only the level child records the nesting.
			xmlDoc.DocumentElement.AppendChild(xmlNode);
			
			XmlElement xmlElem;

			// group id
			xmlElem = xmlDoc.CreateElement("groupid");
			xmlElem.InnerText = messageObject.GroupId.ToString();
			xmlNode.AppendChild(xmlElem);

			// result type
			xmlElem = xmlDoc.CreateElement("resulttype");
			xmlElem.InnerText = messageObject.ResultType.ToString();
			xmlNode.AppendChild(xmlElem);

			// message text
			xmlElem = xmlDoc.CreateElement("text");
			xmlElem.InnerText = (messageObject.Text!=null?messageObject.Text:"");
			xmlNode.AppendChild(xmlElem);

			// nesting level
			xmlElem = xmlDoc.CreateElement("level");
			xmlElem.InnerText = level.ToString();
			xmlNode.AppendChild(xmlElem);

			// process nested messages
			if (messageObject.Messages != null) {
				foreach (MessageObject nestedMessageObject in messageObject.Messages)
				{
					this.SerializeMessageObject(ref xmlDoc, nestedMessageObject, (level+1));
				}
			}
		}

		// deserialize a Resulttype string value
		private ResultTypes DeserializeResultTypes(string strResultType)
		{
			// Matching ignores case; null or unrecognised text falls back to Success.
			ResultTypes Result = ResultTypes.Success;

			if (strResultType != null) 
			{
				switch (strResultType.ToUpper())
				{
					case "ERROR":
						Result = ResultTypes.Error;
						break;
					case "SUCCESS":
						Result = ResultTypes.Success;
						break;
					case "WARNING":
						Result = ResultTypes.Warning;
						break;
				}
			}
			return Result;
		}

		// deserialize an xml message object into a MessageObject instance
		private int DeserializeMessageObject(XmlNode n, out MessageObject messageObject)
		{
			int level = 0;
			try 
			{
				int i = 0;
				// Children are read by position, not by name, so they must follow Serialize's
				// order: groupid, resulttype, text, level.
				string strGroupId = n.ChildNodes[i++].InnerText;
				string strResultType = n.ChildNodes[i++].InnerText;
				string strText = n.ChildNodes[i++].InnerText;
				string strLevel = n.ChildNodes[i].InnerText;
				int groupId = 0;
				if (strGroupId != null)
				{
					// Int16.Parse throws on empty text or values outside the short range. The
					// catch below then yields a null object with level 0, and the caller skips it.
					groupId = Int16.Parse(strGroupId);
				}
 
				ResultTypes Result;
				Result = this.DeserializeResultTypes(strResultType);
				messageObject = new MessageObject(strText, Result, groupId);
				messageObject.Messages = new MessageObjectCollection();
				
				if (strLevel != null) 
				{
					level = Int16.Parse(strLevel);
				}
			}
			catch 
			{
				//  error parsing xml tags => return null
				messageObject = null;
			}
			return level;
		}

		public IMessage Deserialize(Header header, XmlNode node)
		{
			if (header.Equals(default(Header))) 
			{
				return null;
			}
			MessageObjectCollection Messages = new MessageObjectCollection();
			// process messages
			ResultTypes Result = ResultTypes.Success;
			string PartStep = null;
			try {
				if (node != null) 
				{
					foreach (XmlNode n in node.ChildNodes) 
					{
						switch (n.Name.ToLower())
						{
							// deserialize result type flag
							case "resulttype":
								Result = this.DeserializeResultTypes(n.InnerText);
								break;
							// deserialize partstep flag
							case "partstep":
								PartStep = n.InnerText;
								break;
							// deserialize message objects
							case "msgobject":
								if (n.ChildNodes.Count > 0)
								{
									MessageObject mobj;
									int level = this.DeserializeMessageObject(n, out mobj);
									if (mobj != null && level >= 0)
									{
										if (level == 0)
										{
											Messages.Add(mobj);
										}
										else
										{
											// ok, this is a sub-message => search parent node
											MessageObject parentMobj = Messages[Messages.Count-1];
											for (int i=1;i<level;i++)
											{
												if (parentMobj != null && parentMobj.Messages != null)
												{
													parentMobj = parentMobj.Messages[parentMobj.Messages.Count-1];
												}
											}
											// If the chain hits a null, the entry is dropped
											// without error.
											if (parentMobj != null && parentMobj.Messages != null)
											{
												parentMobj.Messages.Add(mobj);
											}
										}
									}
								}
								break;
						}
					}
				}
			} 
				// Node is null => no message tags => return null
			catch (NullReferenceException) 
			{
				// A NullReferenceException anywhere in the walk discards the whole message.
				return null;
			}
			// If their elements are absent, Result stays Success and PartStep stays null.
			return new DiMessage(header.Sender, header.Subject, header.SentTime, header.Priority, Messages) { Result = Result, PartStep = PartStep };
		}
		#endregion

	}
}
