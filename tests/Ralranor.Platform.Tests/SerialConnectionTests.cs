using System;
using System.Linq;
using System.Text;
using System.Threading;
using Ralranor.Io.Serial;
using Xunit;

namespace Ralranor.Platform.Tests
{
    public class SerialConnectionTests
    {
        private static readonly Ralranor.Log.LogMessageStore Log = new Ralranor.Log.LogMessageStore();
        private static byte[] ReadInput(ISerialConnection connection, int count)
        {
            var received = new byte[0];
            var end = DateTime.UtcNow.AddSeconds(5);
            while (received.Length < count && DateTime.UtcNow < end)
            {
                received = received.Concat(connection.Input).ToArray();
                Thread.Sleep(20);
            }
            return received;
        }

        private static void SendsAndReceives(ISerialConnection connection, PseudoTerminal pty)
        {
            Assert.True(connection.Open(), string.Join("\n", Log.LogMessages.Cast<Ralranor.Log.ILogMessage>().Select(m => m.Text)));
            Assert.Equal(SerialConnectionState.Connected, connection.State);

            connection.Output = Encoding.ASCII.GetBytes("lok 1 vor\r");
            Assert.Equal("lok 1 vor\r", Encoding.ASCII.GetString(pty.Read(10)));

            pty.Write(new byte[] { 0x02, 0x41, 0x00, 0xFF, 0x03 });
            Assert.Equal(new byte[] { 0x02, 0x41, 0x00, 0xFF, 0x03 }, ReadInput(connection, 5));

            Assert.True(connection.Close());
            Assert.Equal(SerialConnectionState.Disconnected, connection.State);
        }

        [Fact]
        public void SerialNetConnectionSendsAndReceivesOverAPseudoTerminal()
        {
            using (var pty = new PseudoTerminal())
            using (var connection = new SerialNetConnection(Log, pty.SlavePath))
            {
                SendsAndReceives(connection, pty);
            }
        }

        [Fact]
        public void SerialConnectionSendsAndReceivesOverAPseudoTerminal()
        {
            using (var pty = new PseudoTerminal())
            using (var connection = new SerialConnection(Log, pty.SlavePath + ":"))
            {
                connection.Settings = new SerialConnectionSettings { Speed = SerialConnectionSpeed.CBR_115200 };
                SendsAndReceives(connection, pty);
            }
        }
    }
}
