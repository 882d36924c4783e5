/*
 * Drives the client protocol layer, CGCom and the ECoSLok, ECoSSchaltartikel and ECoSS88 objects,
 * against a CGServerHost on loopback. For each test the constructor starts a fresh server on a
 * free port and a CGCom connected to it, and records every outgoing string in m_Sent; Dispose
 * stops CGCom and then the server. Tests change a property, use WaitFor until the object reflects
 * the station's answer, and then use WasSent to check that the expected request text went out.
 * Object ids 1, 100, 1000, 1001 and 20001 refer to objects the server loads from its own data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ECoSCom;
using ECoSCom.TCP;
using ECoSObj;
using Ralranor.Log;
using Xunit;

namespace ECoS.Tests
{
    /// <summary>
    /// The protocol layer against CGServer's own request handling on 127.0.0.1.
    /// </summary>
    public class ECoSTests : IDisposable
    {
        private readonly CGServerHost m_Server;
        private readonly CGCom m_Com;
        /// <summary>
        /// Filled from CGCom's send event, which can fire on another thread, so every access locks
        /// the list.
        /// </summary>
        private readonly List<string> m_Sent = new List<string>();
        /// <summary>
        /// Loco files are read from the Lokomotiven subfolder of the server's configuration
        /// directory.
        /// </summary>
        private readonly string m_LokDirectory;

        public ECoSTests()
        {
            m_Server = new CGServerHost(true, false).ListenOnFreePort();
            m_Com = new CGCom(new LogNull(), "127.0.0.1", m_Server.Port);
            // The handler is attached before Start, so the first requests are recorded too.
            m_Com.OnDataSend += data => { lock (m_Sent) m_Sent.Add(data); };
            m_Com.Start();
            m_LokDirectory = Path.Combine(m_Server.KonfigDirectory, "Lokomotiven");
        }

        public void Dispose()
        {
            m_Com.Stop();
            m_Server.Dispose();
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds, then asserts once more, so a condition that
        /// becomes true at the deadline still passes and a timeout fails on the assertion.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < until)
                Thread.Sleep(20);
            Assert.True(condition());
        }

        /// <summary>
        /// Substring match: a recorded string can hold more than one request, so, for example,
        /// WasSent("func[2") matches any send that touches function 2.
        /// </summary>
        private bool WasSent(string request)
        {
            lock (m_Sent) return m_Sent.Any(s => s.Contains(request));
        }

        [Fact]
        public void CGComSendsARequestAndRaisesTheMatchingReplyAndEvent()
        {
            var basis = new List<ITcpMessageObject>();
            m_Com.OnBasisInfo += msg => { lock (basis) basis.Add(msg); };

            // One set(1,stop) produces two messages in order: the REPLY to the set, then the EVENT
            // carrying the new status.
            m_Com.AddRequest(1, "set", "stop");

            WaitFor(() => { lock (basis) return basis.Count == 2; });
            var reply = Assert.IsType<TcpMessageReply>(basis[0]);
            Assert.Equal("set", reply.Command);
            Assert.Equal("stop", reply.Parameter);
            Assert.Equal(0, reply.ErrorNr);
            // The event carries a list of responses; its first entry is status[STOP].
            var status = (TcpMessageResponse)Assert.IsType<TcpMessageEvent>(basis[1]).Responses[0];
            Assert.Equal("status", status.Command);
            Assert.Equal("STOP", status.Data);
            // the matched request left the running list
            WaitFor(() => m_Com.RequestsRunning.Count == 0);
        }

        [Fact]
        public void CGComGoesOnAfterAReplyThatMatchesNoRequest()
        {
            // A TcpListener on a free port plays the station, so the test controls exactly what
            // CGCom receives, including a reply it never asked for.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var com = new CGCom(new LogNull(), "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            var basis = new List<ITcpMessageObject>();
            com.OnBasisInfo += msg => { lock (basis) basis.Add(msg); };
            com.Start();
            using (TcpClient station = listener.AcceptTcpClient())
            {
                // The reply to get(1,status) matches no running request, and the event after it
                // must still reach OnBasisInfo.
                byte[] data = Encoding.ASCII.GetBytes("<REPLY get(1,status)>\r\nstatus[GO]\r\n<END 0 (OK)>\r\n<EVENT 1>\r\nstatus[STOP]\r\n<END 0 (OK)>\r\n");
                station.GetStream().Write(data, 0, data.Length);

                // the event after the unrequested reply is passed on as well
                WaitFor(() => { lock (basis) return basis.Count == 2; });
                // CGCom is stopped before the station socket is disposed.
                com.Stop();
            }
            listener.Stop();
        }

        [Fact]
        public void LokReadsNameAddressAndSpeedAndSendsASpeedChange()
        {
            // The sixth constructor argument is false here; it is true only in the test that
            // expects Dispose to send speed 0.
            var lok = new ECoSLok(m_LokDirectory, new LogNull(), false, 1001, m_Com, false, false);
            var changes = new List<int[]>();
            lok.OnLokSpeedChanged += (id, oldSpeed, newSpeed) => { lock (changes) changes.Add(new[] { id, oldSpeed, newSpeed }); };
            // Waits for the values the station returns for 1001: description V 36, address 5,
            // speed 20 and protocol MM28.
            WaitFor(() => lok.Description == "V 36" && lok.Address == 5 && lok.Speed == 20 && lok.Protocol == "MM28");

            lok.Speed = 30;

            WaitFor(() => lok.Speed == 30);
            Assert.True(WasSent("set(1001,speed[30])"));
            // The change event reports the id, the old speed 20 and the new speed 30.
            Assert.Contains(changes, c => c[0] == 1001 && c[1] == 20 && c[2] == 30);
            lok.Dispose();
        }

        [Fact]
        public void LokWithSpeedCalculationIsStoppedOnDisposeWithStopOnExit()
        {
            Directory.CreateDirectory(m_LokDirectory);
            // A loco ini named after the description V 36, with Geschwindigkeitssteuerung=1 in
            // section Allgemein, is written before the loco is created so that it is picked up.
            File.WriteAllText(Path.Combine(m_LokDirectory, "V 36.ini"), "[Allgemein]\r\nGeschwindigkeitssteuerung=1\r\n");
            var lok = new ECoSLok(m_LokDirectory, new LogNull(), false, 1001, m_Com, true, false);
            WaitFor(() => lok.Description == "V 36" && lok.Speed == 20);

            lok.Dispose();

            // WaitFor is used because the stop goes out through CGCom and is only seen once the
            // send event has fired.
            WaitFor(() => WasSent("set(1001,speed[0])"));
        }

        [Fact]
        public void LokFunctionTogglesThroughTheStation()
        {
            var lok = new ECoSLok(m_LokDirectory, new LogNull(), false, 1000, m_Com, false, false);
            var function = lok.Functions[1];
            var reported = new List<bool>();
            lok.OnLokFunctionSettingChanged += (id, setting) => { lock (reported) reported.Add(setting); };
            // funcdesc[1] of the station: symbol 7, switch
            WaitFor(() => function.Symbol == 7 && function.Type == "switch");

            // Each toggle waits for the station to confirm it before the next, so the sends are
            // func[1,1] then func[1,0] and the handler sees true then false.
            function.Setting = !function.Setting;
            WaitFor(() => function.Setting);
            function.Setting = !function.Setting;
            WaitFor(() => !function.Setting);

            Assert.True(WasSent("set(1000,func[1,1])"));
            Assert.True(WasSent("set(1000,func[1,0])"));
            Assert.Equal(new[] { true, false }, reported);
            lok.Dispose();
        }

        [Fact]
        public void LokFunctionSettingChangedFromTheStationSendsNothing()
        {
            var lok = new ECoSLok(m_LokDirectory, new LogNull(), false, 1000, m_Com, false, false);
            bool? changed = null;
            lok.Functions[2].OnChanged += (id, setting) => changed = setting;

            // SettingChanged applies a value reported by the station: Setting and OnChanged follow
            // it, even when it is called twice with true.
            lok.Functions[2].SettingChanged(true);
            lok.Functions[2].SettingChanged(true);

            Assert.True(lok.Functions[2].Setting);
            Assert.True(changed);
            // The pause gives any send time to go out before the check that nothing was sent for
            // function 2.
            Thread.Sleep(300);
            Assert.False(WasSent("func[2"));
            lok.Dispose();
        }

        [Fact]
        public void SchaltartikelSwitches()
        {
            var artikel = new ECoSSchaltartikel(new LogNull(), 20001, m_Com, 0, 100);
            var states = new List<int>();
            artikel.OnStateChanged += (id, oldState, newState) => { lock (states) states.Add(newState); };
            // Initial values the station returns for 20001: its description, state 1 and mode
            // SWITCH.
            WaitFor(() => artikel.Description == "Signal A Bahnhof Einfahrt" && artikel.State == 1 && artikel.Mode == "SWITCH");

            artikel.State = 0;

            WaitFor(() => artikel.State == 0);
            Assert.True(WasSent("set(20001,state[0])"));
            // The last reported state is the new one, 0.
            lock (states) Assert.Equal(0, states.Last());
            artikel.Dispose();
        }

        [Fact]
        public void S88ReportsAPortChangeFromAnEvent()
        {
            // The fourth argument is 0 here, which the test treats as no blink time; the blink
            // test passes 1.
            var s88 = new ECoSS88(new LogNull(), 100, m_Com, 0, 100);
            var changes = new List<int[]>();
            var ports = new List<string>();
            s88.OnStateChanged += (id, oldState, newState) => { lock (changes) changes.Add(new[] { id, oldState, newState }); };
            s88.OnStateChangedEx += (id, port, state) => { lock (ports) ports.Add(port + "=" + state); };
            // Ports becomes 16 once the station's data for module 100 has arrived.
            WaitFor(() => s88.Ports == 16);

            // the station reports contact 3 (bit 2) occupied; CGServer sends it as the event of a set
            m_Com.AddRequest(100, "set", "state[0x0004]");

            WaitFor(() => s88.State == 4);
            // State 0x0004 is 4, and the plain change event fires once, with old state 0 and new
            // state 4.
            lock (changes) Assert.Equal(new[] { 100, 0, 4 }, changes.Single());
            // no blink time: the changed port is reported once with its real state
            WaitFor(() => { lock (ports) return ports.LastOrDefault() == "2=True"; });
            // Every port report is for port 2; no other port is reported.
            lock (ports) Assert.All(ports, p => Assert.StartsWith("2=", p));
            s88.Dispose();
        }

        [Fact]
        public void S88BlinksTheChangedPortBeforeReportingItsState()
        {
            var s88 = new ECoSS88(new LogNull(), 100, m_Com, 1, 100);
            var ports = new List<string>();
            s88.OnStateChangedEx += (id, port, state) => { lock (ports) ports.Add(port + "=" + state); };
            WaitFor(() => s88.Ports == 16);

            // 0x8001 has bits 0 and 15 set, so ports 0 and 15 change.
            s88.State = 0x8001;

            WaitFor(() => s88.State == 0x8001);
            Assert.True(WasSent("set(100,state[0x8001])"));
            // The 1600 ms wait lets both ports finish blinking before the reports are checked.
            Thread.Sleep(1600);
            lock (ports)
            {
                // only ports 0 and 15 blink, and each ends with its real state
                Assert.True(ports.Count >= 6);
                Assert.All(ports, p => Assert.True(p.StartsWith("0=") || p.StartsWith("15=")));
                Assert.Equal(new[] { "0=True", "15=True" }, ports.Skip(ports.Count - 2));
            }
            s88.Dispose();
        }
    }
}
