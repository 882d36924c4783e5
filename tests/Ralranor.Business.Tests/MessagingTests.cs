/*
 * Checks that messages survive a round trip through their XML persistors and reach subscribers of
 * a ServiceMonitor. LoopbackService plays the message service: Receive serializes a message with
 * the persistor type the message names, reloads the XML into a new document, deserializes it with
 * a rebuilt header and raises MessageReceived with the copy. The test sends one message of each
 * kind through it while the monitor is started and compares what the monitor passed on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ralranor.DataInterchange;
using Ralranor.Log;
using Ralranor.Messaging.Declarations;
using Ralranor.Messaging.SoftwareComponent;
using Xunit;

namespace Ralranor.Business.Tests
{
    public class MessagingTests
    {
        private class LoopbackService : IMessageService
        {
            public event MessageReceivedDelegate MessageReceived;
            /// <summary>
            /// Set by Init and cleared by Deinit, so the test can see the service was shut down
            /// when the monitor was disposed.
            /// </summary>
            public bool Running;
            public void Init() { Running = true; }
            public void Deinit() { Running = false; }

            // Stores the message as XML through the persistor it names and hands on what is read back.
            public void Receive(IMessage message)
            {
                // The message itself names its persistor type, which is created by reflection.
                var persistor = (IMessagePersistor)Activator.CreateInstance(Type.GetType(((IMessagePersistanceSupport)message).PersistorName));
                var stored = new XmlDocument();
                // Reloading from OuterXml makes the deserializer work on parsed text rather than
                // on the serializer's own nodes.
                stored.LoadXml(persistor.Serialize(message).OuterXml);
                var header = new Header(message.Sender, message.Subject, message.SentTime, message.Priority);
                // Receive is only called while the monitor is started and subscribed.
                MessageReceived(this, persistor.Deserialize(header, stored.DocumentElement));
            }
        }

        [Fact]
        public void MessagesPersistToXmlAndReachTheMonitorsSubscriber()
        {
            var sent = new DateTime(2024, 5, 1, 12, 30, 15);
            // The nested child message checks that children keep their own text, result type and
            // group id.
            var import = new MessageObject("Import", ResultTypes.Warning, 7) { Messages = new MessageObjectCollection() };
            import.Messages.Add(new MessageObject("Zeile 3", ResultTypes.Error, 7));
            var diObjects = new MessageObjectCollection();
            diObjects.Add(import);
            var di = new DiMessage("Zentrale", "Import", sent, MessagePriority.High, diObjects) { Result = ResultTypes.Error, PartStep = "Schritt 2" };
            var logs = new LogMessageCollection();
            logs.Add(new LogMessage(sent, LogLevel.Info, false, "Booster", "Start", LoggerSkeleton.UnknownDiffToLastLogMessage, "1"));
            // Angle brackets here, and the ampersand in the text message, check that special
            // characters survive the XML round trip.
            logs.Add(new LogMessage(sent, LogLevel.Warning, true, "Booster", "Kurzschluss <2>", LoggerSkeleton.UnknownDiffToLastLogMessage, "1"));
            logs.Add(new LogMessage(sent.AddMilliseconds(250), LogLevel.Debug, false, "Booster", "Halt", LoggerSkeleton.UnknownDiffToLastLogMessage, "1"));
            var protocol = new ProtocolMessage("Gerät 4", "Protokoll", sent, MessagePriority.Normal, logs);
            var text = new TextMessage("Stellwerk", "Hinweis", sent, MessagePriority.Low, "Weiche 5 & 6 gesperrt");

            var service = new LoopbackService();
            var received = new List<IMessage>();
            // Messages are sent inside the using so the monitor is still subscribed; leaving the
            // block disposes the monitor, which must deinitialize the service.
            using (var monitor = new ServiceMonitor(service))
            {
                monitor.IncomingMessage += (sender, e) => received.Add(e.Message);
                monitor.Start();
                service.Receive(di);
                service.Receive(protocol);
                service.Receive(text);
            }
            Assert.False(service.Running);

            Assert.Equal(3, received.Count);
            var diBack = (DiMessage)received[0];
            Assert.Equal(new object[] { "Zentrale", "Import", sent, MessagePriority.High, ResultTypes.Error, "Schritt 2" },
                new object[] { diBack.Sender, diBack.Subject, diBack.SentTime, diBack.Priority, diBack.Result, diBack.PartStep });
            Assert.Equal(new object[] { "Import", ResultTypes.Warning, 7, "Zeile 3", ResultTypes.Error },
                new object[] { diBack.Messages[0].Text, diBack.Messages[0].ResultType, diBack.Messages[0].GroupId,
                    diBack.Messages[0].Messages[0].Text, diBack.Messages[0].Messages[0].ResultType });
            // ProtocolMessage and TextMessage are compared as whole objects, so their Equals
            // decides the match.
            Assert.Equal(protocol, received[1]);
            Assert.Equal(text, received[2]);
            Assert.Equal("Weiche 5 & 6 gesperrt", ((TextMessage)received[2]).Text);
        }
    }
}
