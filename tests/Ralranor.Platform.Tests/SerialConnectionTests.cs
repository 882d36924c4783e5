using System;
using System.Linq;
using System.Text;
using System.Threading;
using Ralranor.Io.Serial;
using Xunit;

namespace Ralranor.Platform.Tests
{
    /// <summary>
    /// SerialConnection (over the OpenNETCF stand-in) on the slave side of a pseudo-terminal.
    /// SerialNetConnection has no such test: Mono's System.IO.Ports.SerialPort, which it drives
    /// directly, throws NotImplementedException for DiscardNull and ParityReplace (both set in
    /// Open) and can't open a pseudo-terminal (it always sets DTR, which a pty lacks).
    /// </summary>
    public class SerialConnectionTests
    {
        [Fact]
        public void SerialConnectionSendsAndReceivesOverAPseudoTerminal()
        {
            var log = new Ralranor.Log.LogMessageStore();
            using (var pty = new PseudoTerminal())
            using (var connection = new SerialConnection(log, pty.SlavePath + ":"))
            {
                var dataReceived = new ManualResetEvent(false);
                connection.DataReceived += () => dataReceived.Set();
                connection.Settings = new SerialConnectionSettings { Speed = SerialConnectionSpeed.CBR_115200 };
                Assert.True(connection.Open(), string.Join("\n", log.LogMessages.Cast<Ralranor.Log.ILogMessage>().Select(m => m.Text)));
                Assert.Equal(SerialConnectionState.Connected, connection.State);

                connection.Output = Encoding.ASCII.GetBytes("lok 1 vor\r");
                Assert.Equal("lok 1 vor\r", Encoding.ASCII.GetString(pty.Read(10)));

                pty.Write(new byte[] { 0x02, 0x41, 0x00, 0xFF, 0x03 });
                Assert.True(dataReceived.WaitOne(TimeSpan.FromSeconds(5)));
                var received = new byte[0];
                var end = DateTime.UtcNow.AddSeconds(5);
                while (received.Length < 5 && DateTime.UtcNow < end)
                {
                    received = received.Concat(connection.Input).ToArray();
                    Thread.Sleep(20);
                }
                Assert.Equal(new byte[] { 0x02, 0x41, 0x00, 0xFF, 0x03 }, received);

                Assert.True(connection.Close());
                Assert.Equal(SerialConnectionState.Disconnected, connection.State);
            }
        }
    }
}
