/*
 * Hosts CGServer's ServerForm for tests on its own STA thread, with the form's configuration
 * folder pointed at a fresh temporary folder that can be seeded with a two-locomotive
 * localServer.ini. ListenOnFreePort waits for the form to be shown, then sets up by reflection
 * what starting the server would, on a loopback port chosen by the system. OnUi, GetField,
 * SetField and Call reach the form's private members, marshalled through Invoke where needed.
 * Dispose stops the server, closes the form and deletes the folder. ProtocolClient talks to that
 * port in plain text.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CGServer;

// The forms run one at a time: each host has its own UI thread, and CGServer's fixed port 15471 is used by one test only.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ECoS.Tests
{
    /// <summary>
    /// Runs CGServer's ServerForm on its own UI thread with its Konfiguration folder pointed at a
    /// temporary folder (the program data folder is shared by the whole machine).
    /// </summary>
    internal sealed class CGServerHost : IDisposable
    {
        /// <summary>Two locomotives with functions, two accessories, one S88 module.</summary>
        public const string LocalServerIni =
            "[Allgemein]\r\nLok_Anzahl=2\r\nSchaltartikel_Anzahl=2\r\nS88_Anzahl=1\r\n" +
            "[Lok_0]\r\nID=1000\r\nDescription=BR 218\r\nAddress=3\r\nProtocol=DCC128\r\nBackwards=0\r\nSpeed=0\r\nFunktion-Anzahl=3\r\n" +
            "Funktion_0_ID=0\r\nFunktion_0_Setting=1\r\nFunktion_0_Symbol=3\r\nFunktion_0_Type=switch\r\n" +
            "Funktion_1_ID=1\r\nFunktion_1_Setting=0\r\nFunktion_1_Symbol=7\r\nFunktion_1_Type=switch\r\n" +
            "Funktion_2_ID=2\r\nFunktion_2_Setting=0\r\nFunktion_2_Symbol=5\r\nFunktion_2_Type=moment\r\n" +
            "[Lok_1]\r\nID=1001\r\nDescription=V 36\r\nAddress=5\r\nProtocol=MM28\r\nBackwards=1\r\nSpeed=20\r\nFunktion-Anzahl=2\r\n" +
            "Funktion_0_ID=0\r\nFunktion_0_Setting=0\r\nFunktion_0_Symbol=3\r\nFunktion_0_Type=switch\r\n" +
            "Funktion_1_ID=1\r\nFunktion_1_Setting=0\r\nFunktion_1_Symbol=4\r\nFunktion_1_Type=switch\r\n" +
            "[Artikel_0]\r\nID=20000\r\nName1=Weiche 1\r\nName2=Bahnhof\r\nName3=links\r\nAddress=1\r\nAddressExt=0\r\nProtocol=DCC\r\nMode=SWITCH\r\nDuration=250\r\nState=0\r\nSymbol=3\r\n" +
            "[Artikel_1]\r\nID=20001\r\nName1=Signal A\r\nName2=Bahnhof\r\nName3=Einfahrt\r\nAddress=2\r\nAddressExt=0\r\nProtocol=MM\r\nMode=SWITCH\r\nDuration=250\r\nState=1\r\nSymbol=9\r\n" +
            "[S88_0]\r\nID=100\r\nDescription=Modul\r\nPorts=16\r\n";

        private readonly Thread m_UiThread;
        /// <summary>
        /// Set from the form's Shown event, which is what WaitShown and Dispose test.
        /// </summary>
        private readonly ManualResetEvent m_Loaded = new ManualResetEvent(false);
        /// <summary>
        /// Assigned on the UI thread and polled by OnUi from others.
        /// </summary>
        private ServerForm m_Form;

        public string KonfigDirectory { get; private set; }
        public int Port { get; private set; }

        public CGServerHost(bool writeIni, bool autoStart)
        {
            // A GUID name gives every host its own folder, so hosts never share files.
            KonfigDirectory = Path.Combine(Path.GetTempPath(), "ecos-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(KonfigDirectory);
            // Without the ini the folder stays empty, for tests of a server with no data.
            if (writeIni)
                File.WriteAllText(Path.Combine(KonfigDirectory, "localServer.ini"), LocalServerIni);

            m_UiThread = new Thread(() =>
            {
                m_Form = new ServerForm(autoStart);
                // Set right after construction and before Application.Run, so Load and any
                // autostart already use the temporary folder.
                SetField("m_DataDirectoryKonfig", KonfigDirectory);
                m_Form.Shown += (s, e) => m_Loaded.Set();
                Application.Run(m_Form);
            });
            // Windows Forms needs a single-threaded apartment; as a background thread it cannot
            // keep the test process alive.
            m_UiThread.SetApartmentState(ApartmentState.STA);
            m_UiThread.IsBackground = true;
            m_UiThread.Start();
        }

        /// <summary>Waits until the form is shown (Load, with its autostart, has run).</summary>
        public bool WaitShown(TimeSpan timeout)
        {
            return m_Loaded.WaitOne(timeout);
        }

        /// <summary>
        /// What StartServer does, but listening on a free port: load localServer.ini, listen on
        /// 127.0.0.1 and accept through the form's own OnBeginAccept.
        /// </summary>
        public CGServerHost ListenOnFreePort()
        {
            Assert(WaitShown(TimeSpan.FromSeconds(20)), "form shown");
            OnUi(() =>
            {
                // InitializeData takes the ini path and returns whether loading succeeded.
                Assert((bool)Call("InitializeData", Path.Combine(KonfigDirectory, "localServer.ini")), "InitializeData");
                var listen = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Port 0 lets the system choose a free port, read back from the bound endpoint.
                listen.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                listen.Listen(10);
                Port = ((IPEndPoint)listen.LocalEndPoint).Port;
                // The listening socket and the started flag are placed in the form's fields as
                // StartServer would leave them.
                SetField("m_ListenSocket", listen);
                SetField("m_Started", true);
                // Binds the private OnBeginAccept to this form, and the listening socket is passed
                // as the accept state.
                var accept = (AsyncCallback)Delegate.CreateDelegate(typeof(AsyncCallback), m_Form,
                    typeof(ServerForm).GetMethod("OnBeginAccept", BindingFlags.Instance | BindingFlags.NonPublic));
                listen.BeginAccept(accept, listen);
                return null;
            });
            return this;
        }

        public string[] LogLines()
        {
            return (string[])OnUi(() => ((ListBox)GetField("m_ListBox_Log")).Items.Cast<object>().Select(o => o.ToString()).ToArray());
        }

        public object OnUi(Func<object> action)
        {
            // Waits up to 20 seconds for the form and its handle, which Invoke needs; after that
            // Invoke is called anyway and fails.
            var until = DateTime.UtcNow.AddSeconds(20);
            while ((m_Form == null || !m_Form.IsHandleCreated) && DateTime.UtcNow < until)
                Thread.Sleep(10);
            return m_Form.Invoke(action);
        }

        public object GetField(string name)
        {
            return typeof(ServerForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Form);
        }

        public void SetField(string name, object value)
        {
            typeof(ServerForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_Form, value);
        }

        public object Call(string name, params object[] args)
        {
            // Picks the first private method with the given name and parameter count; with no
            // match, First throws.
            return typeof(ServerForm).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(m_Form, args);
        }

        private static void Assert(bool condition, string what)
        {
            if (!condition)
                throw new InvalidOperationException("CGServerHost: " + what + " failed");
        }

        /// <summary>Runs before on the UI thread, then closes the window as its close button does; waits for the UI thread to end.</summary>
        public bool CloseForm(Action before)
        {
            // Queued with BeginInvoke so the caller is not blocked; closing ends Application.Run,
            // and Join returns false if the thread is still running after 10 seconds.
            m_Form.BeginInvoke(new Action(() => { before(); m_Form.Close(); }));
            return m_UiThread.Join(TimeSpan.FromSeconds(10));
        }

        public void Dispose()
        {
            // Only a form that has been shown and is still open is shut down here, so a host
            // already closed by CloseForm is skipped. WaitOne(0) checks this without blocking.
            if (m_Form != null && m_Loaded.WaitOne(0) && !m_Form.IsDisposed)
            {
                OnUi(() => { Call("StopServer"); m_Form.Close(); return null; });
                m_UiThread.Join(TimeSpan.FromSeconds(10));
            }
            // A folder still held open is left behind instead of failing the test.
            try { Directory.Delete(KonfigDirectory, true); } catch (IOException) { }
        }
    }

    /// <summary>A plain protocol client: sends one request and reads until the expected text arrives.</summary>
    internal sealed class ProtocolClient : IDisposable
    {
        private readonly TcpClient m_Client;
        private string m_Received = "";

        public ProtocolClient(int port)
        {
            m_Client = new TcpClient();
            m_Client.Connect(IPAddress.Loopback, port);
        }

        public void Send(string request)
        {
            m_Client.Client.Send(System.Text.Encoding.ASCII.GetBytes(request));
        }

        /// <summary>Sends the request and returns everything received until it contains expected (or 10 s pass).</summary>
        public string Ask(string request, string expected)
        {
            // Cleared so that text from an earlier request cannot satisfy this one.
            m_Received = "";
            Socket socket = m_Client.Client;
            Send(request);
            var until = DateTime.UtcNow.AddSeconds(10);
            var buffer = new byte[4096];
            while (m_Received.IndexOf(expected, StringComparison.Ordinal) < 0 && DateTime.UtcNow < until)
            {
                // Polls for 100 ms at a time, so the 10-second deadline is checked between reads.
                if (socket.Poll(100000, SelectMode.SelectRead))
                {
                    int n = socket.Receive(buffer);
                    // Zero bytes means the server has closed the connection.
                    if (n == 0) break;
                    m_Received += System.Text.Encoding.UTF8.GetString(buffer, 0, n);
                }
            }
            // Returns whatever arrived even on timeout, so callers must check the text themselves.
            return m_Received;
        }

        public void Dispose()
        {
            m_Client.Close();
        }
    }
}
