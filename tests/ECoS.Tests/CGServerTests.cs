/*
 * Runs the CGServer form in-process through CGServerHost and talks to it over loopback TCP, so
 * these tests check the text protocol end to end. Each test starts its own host, on a free port
 * or, with autostart, on the fixed port 15471, and disposes it when done. ProtocolClient.Ask sends
 * a request and reads until a given marker appears, so each assertion waits for a specific reply
 * or event rather than a fixed time. Some tests reach private fields and handlers by name through
 * the host, so renaming m_Started, m_WorkerThread, StartServer or m_Button_Stop_Click breaks them.
 * The first host argument is false only in the missing localServer.ini test, and the second is
 * true only in the two tests that rely on autostart.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ECoS.Tests
{
    public class CGServerTests
    {
        /// <summary>
        /// Replies come from the object data the host loads: queryObjects(10) lists 1000 and 1001,
        /// queryObjects(11) lists 20000 and 20001, and queryObjects(26) lists 100.
        /// </summary>
        [Fact]
        public void AnswersGetSetAndRequestFromLocalServerIni()
        {
            using (var host = new CGServerHost(true, false).ListenOnFreePort())
            using (var client = new ProtocolClient(host.Port))
            {
                // Each expectation includes the leading CRLF, so an id is matched as a whole line
                // and not as the tail of a longer number.
                Assert.Contains("\r\n1000\r\n1001\r\n<END 0 (OK)>", client.Ask("queryObjects(10)", "<END"));
                Assert.Contains("\r\n20000\r\n20001\r\n<END 0 (OK)>", client.Ask("queryObjects(11)", "<END"));
                Assert.Contains("\r\n100\r\n<END 0 (OK)>", client.Ask("queryObjects(26)", "<END"));

                // several requests in one packet are answered one after the other
                string lok = client.Ask("get(1001,name)get(1001,addr)get(1001,speed)", "speed[20]");
                Assert.Contains("name[V 36]", lok);
                Assert.Contains("addr[5]", lok);
                Assert.Contains("speed[20]", lok);

                // A set is answered with an event carrying the new value, and the following get
                // reads that value back, so state is kept inside the host between requests.
                Assert.Contains("<EVENT 20000>\r\nstate[1]\r\n", client.Ask("set(20000,state[1])", "<EVENT"));
                Assert.Contains("<REPLY get(20000,state)>\r\nstate[1]\r\n", client.Ask("get(20000,state)", "<END"));

                Assert.Contains("<EVENT 1000>\r\nmsg[CONTROL]\r\n", client.Ask("request(1000,control)", "<EVENT"));
                // Object 1 reports status GO before this set, as the worker-thread test shows;
                // set(1,stop) turns it to STOP.
                Assert.Contains("<EVENT 1>\r\nstatus[STOP]\r\n", client.Ask("set(1,stop)", "<EVENT"));
                Assert.Contains("status[STOP]", client.Ask("get(1,status)", "<END"));
            }
        }

        /// <summary>
        /// The request is split in the middle of a name across two writes with a pause between
        /// them, so the server gets it in separate reads and must still answer the whole
        /// get(1001,name).
        /// </summary>
        [Fact]
        public void ARequestCutOffByAReceiveIsAnsweredWhenItsRestArrives()
        {
            using (var host = new CGServerHost(true, false).ListenOnFreePort())
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, host.Port);
                NetworkStream stream = client.GetStream();
                // The timeout makes Read throw instead of hanging forever if no end marker ever
                // arrives.
                stream.ReadTimeout = 5000;
                byte[] first = System.Text.Encoding.ASCII.GetBytes("get(1001,na");
                stream.Write(first, 0, first.Length);
                Thread.Sleep(500);
                byte[] rest = System.Text.Encoding.ASCII.GetBytes("me)");
                stream.Write(rest, 0, rest.Length);

                string reply = "";
                byte[] buffer = new byte[4096];
                // A reply can arrive in several pieces, so reads accumulate until the end marker
                // is in the text.
                while (!reply.Contains("<END"))
                    reply += System.Text.Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
                Assert.Contains("<REPLY get(1001,name)>\r\nname[V 36]", reply);
            }
        }

        /// <summary>
        /// The first connection sends an unterminated fragment and closes; the exact REPLY header
        /// check fails if that leftover text were joined to the next connection's request.
        /// </summary>
        [Fact]
        public void AnUnfinishedRequestOfAClosedConnectionIsNotPutBeforeTheNextConnectionsRequest()
        {
            using (var host = new CGServerHost(true, false).ListenOnFreePort())
            {
                using (var first = new TcpClient())
                {
                    first.Connect(IPAddress.Loopback, host.Port);
                    first.Client.Send(System.Text.Encoding.ASCII.GetBytes("bogus"));
                    // The pause gives the server time to read the fragment before the socket
                    // closes.
                    Thread.Sleep(500);
                }
                using (var client = new ProtocolClient(host.Port))
                    Assert.Contains("<REPLY queryObjects(10)>\r\n1000\r\n1001\r\n<END 0 (OK)>", client.Ask("queryObjects(10)", "<END"));
            }
        }

        [Fact]
        public void ClosingTheWindowWhileTheWorkerLogsReceivedDataEndsTheWorkerThread()
        {
            using (var host = new CGServerHost(true, false).ListenOnFreePort())
            using (var client = new ProtocolClient(host.Port))
            {
                // This round trip makes sure the connection and its worker are running before the
                // worker thread is read from the private field.
                Assert.Contains("status[GO]", client.Ask("get(1,status)", "<END"));
                var worker = (Thread)host.GetField("m_WorkerThread");

                // the worker logs the next request through the UI thread, which is busy until the window closes
                Assert.True(host.CloseForm(() => { client.Send("get(1,status)"); Thread.Sleep(500); }));
                // The worker must end within 10 seconds of the window closing instead of staying
                // blocked on the UI call.
                Assert.True(worker.Join(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void AutoStartListensOn15471LogsAndStopClosesThePort()
        {
            using (var host = new CGServerHost(true, true))
            {
                // Autostart happens while the form loads, so the test waits for the form to be
                // shown before checking m_Started.
                Assert.True(host.WaitShown(TimeSpan.FromSeconds(20)));
                // 15471 is fixed in StartServer: when another program holds it, start again once it is free
                for (int i = 0; i < 30 && !(bool)host.GetField("m_Started"); i++)
                {
                    Thread.Sleep(1000);
                    // StartServer is called on the UI thread, like the form's own handlers.
                    host.OnUi(() => host.Call("StartServer"));
                }
                Assert.True((bool)host.GetField("m_Started"));
                // The log must end with the start message, looked up through the same localization
                // the form uses.
                Assert.Contains(host.LogLines(), l => l.EndsWith(ECosMisc.Localization.GetString("Server wurde gestartet")));

                using (var client = new ProtocolClient(15471))
                    Assert.Contains("\r\n100\r\n<END 0 (OK)>", client.Ask("queryObjects(26)", "<END"));

                // Stop is driven through the button's click handler with a null sender.
                host.OnUi(() => host.Call("m_Button_Stop_Click", null, EventArgs.Empty));
                Assert.False((bool)host.GetField("m_Started"));
                // Once stopped nothing listens on 15471, so a new connection fails with
                // SocketException.
                Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, 15471));
            }
        }

        [Fact]
        public void MissingLocalServerIniShowsItsMessageInsteadOfStarting()
        {
            using (var host = new CGServerHost(false, true))
            {
                // autostart runs in Load and the message box blocks it: find the box from the UI thread
                string text = null;
                // Polls up to 100 times at 100 ms, about 10 seconds, for the message box to appear
                // among the open forms.
                for (int i = 0; i < 100 && text == null; i++)
                {
                    Thread.Sleep(100);
                    text = (string)host.OnUi(() =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                        if (box == null)
                            return null;
                        // Mono's message box form keeps its text in msgbox_text
                        string t = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                        // Closing the box lets Load continue, so the form can then finish loading
                        // and be shown.
                        box.Close();
                        return t;
                    });
                }
                Assert.NotNull(text);
                Assert.Contains("localServer.ini", text);
                // After the box is closed the form shows, but the server has not started and no
                // "starting" message was logged.
                Assert.True(host.WaitShown(TimeSpan.FromSeconds(10)));
                Assert.False((bool)host.GetField("m_Started"));
                Assert.DoesNotContain(host.LogLines(), l => l.EndsWith(ECosMisc.Localization.GetString("Server wird gestartet")));
            }
        }
    }
}
