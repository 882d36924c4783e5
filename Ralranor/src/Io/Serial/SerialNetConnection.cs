#region Using directives

using System;
using System.IO.Ports;

using Ralranor.Log;

#endregion

namespace Ralranor.Io.Serial
{
    /// <summary>
    /// Klasse zum Zugriff auf den seriellen Anschluß.
    /// </summary>
    public class SerialNetConnection : ISerialConnection, IDisposable
    {
        #region Instance members

        #region Events

        /// <summary>
        /// Tritt auf bei Empfang von Daten auf dem seriellen Anschluß.
        /// </summary>
        public event SerialConnectionEvent DataReceived;
        /// <summary>
        /// Tritt auf bei Auftreten eines Fehlers auf dem seriellen Anschluß.
        /// </summary>
        public event SerialConnectionErrorEvent Error;
        /// <summary>
        /// Tritt auf wenn Daten auf der seriellen Schnittstelle gesendet worden sind.
        /// </summary>
        public event SerialConnectionEvent DataSent;
        /// <summary>
        /// Tritt auf wenn ein spezielles Zeichen zum Flagged wurde.
        /// </summary>
        public event SerialConnectionEvent FlagCharReceived;
        /// <summary>
        /// Tritt auf wenn sich der Power-Status geändert hat.
        /// </summary>
        public event SerialConnectionEvent PowerEvent;
        /// <summary>
        /// Tritt auf wenn sich der Puffer so weit gefüllt hat, daß ein Datenüberlauf eintritt.
        /// </summary>
        public event SerialConnectionEvent HighWater;
        /// <summary>
        /// Tritt auf wenn sich der DSR-Zustand geändert hat.
        /// </summary>
        public event SerialConnectionChangedEvent DSRChange;
        /// <summary>
        /// Tritt auf wenn sich der RING-Zustand geändert hat.
        /// </summary>
        public event SerialConnectionChangedEvent RingChange;
        /// <summary>
        /// Tritt auf wenn sich der CTS-Zustand geändert hat.
        /// </summary>
        public event SerialConnectionChangedEvent CTSChange;
        /// <summary>
        /// Tritt auf wenn sich der RLSD-Zustand geändert hat.
        /// </summary>
        public event SerialConnectionChangedEvent RLSDChange;

        #endregion

        #region private
        /// <summary>
        /// The wrapped port is created once in the constructor and kept for the object's lifetime;
        /// Open and Close reuse it.
        /// </summary>
        private SerialPort SerialPort { get; set; }

        private ILogger Logger { get; set; }

        /// <summary>
        /// Set only by Dispose(true); once set, Close throws ObjectDisposedException.
        /// </summary>
        private bool Disposed { get; set; }
        #endregion

        #region Construction

        /// <summary>
        /// Konstruktor der Klasse "SerialNetConnection".
        /// </summary>
        /// <param name="logger">Logger zum Schreiben von Log Informationen.</param>
        /// <param name="portName">Name des zu verwendenden seriellen Anschlusses (z.B. "COM1").</param>
        public SerialNetConnection(ILogger logger, string portName)
            : this(logger, portName, false, false)
        {
        }

        /// <summary>
        /// Konstruktor der Klasse "SerialNetConnection".
        /// </summary>
        /// <param name="logger">Logger zum Schreiben von Log Informationen.</param>
        /// <param name="portName">Name des zu verwendenden seriellen Anschlusses (z.B. "COM1").</param>
        /// <param name="powerOnRequired">Eine Stromversorgung für das dahinterliegende Gerät wird benötigt.</param>
        public SerialNetConnection(ILogger logger, string portName, bool powerOnRequired)
            : this(logger, portName, powerOnRequired, false)
        {
        }

        /// <summary>
        /// Konstruktor der Klasse "SerialNetConnection".
        /// </summary>
        /// <param name="logger">Logger zum Schreiben von Log Informationen.</param>
        /// <param name="portName">Name des zu verwendenden seriellen Anschlusses (z.B. "COM1").</param>
        /// <param name="powerOnRequired">Eine Stromversorgung für das dahinterliegende Gerät wird benötigt.</param>
    /// <param name="allowPowerOffExplicitly"><b>true</b> wenn ein Abschalten der Stromversorgung erlaubt ist, sonst <b>false</b>.</param>
        public SerialNetConnection(ILogger logger, string portName, bool powerOnRequired, bool allowPowerOffExplicitly)
        {
            // Both power options are rejected, so only false/false succeeds; the shorter overloads
            // pass false for the flags they omit.
            if (allowPowerOffExplicitly)
            {
                throw new NotSupportedException("AllowPowerOffExplicitly is not supported");
            }

            if (powerOnRequired)
            {
                throw new NotSupportedException("PowerOnRequired is not supported");
            }

            // A null logger is replaced by LogNull, so later Logger calls need no null check.
            Logger = logger ?? new LogNull();

            // Creating the SerialPort does not open it; the port stays closed until Open is
            // called.
            SerialPort = new SerialPort(portName);
            // Open copies these settings to the port each time, so changes to Settings take effect
            // only on the next Open.
            Settings = new SerialConnectionSettings();
        }

        ~SerialNetConnection()
        {
            // With disposing false nothing is done, since other managed objects may already have
            // been finalized at this point.
            Dispose(false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Öffnet den seriellen Anschluß.
        /// </summary>
        /// <returns><b>true</b> wenn der Anschluß geöffnet wurde, sonst <b>false</b>.</returns>
        public bool Open()
        {
            // Any exception below, including NotSupportedException for unknown stop bits or
            // parity, is logged and turned into a false result instead of propagating.
            var result = true;
            try
            {
                // The enum's numeric value is passed as the baud rate directly, so the
                // SerialConnectionSpeed members must carry the rate itself.
                SerialPort.BaudRate = (int)Settings.Speed;
                SerialPort.DataBits = (int)Settings.ByteSize;
                SerialPort.DiscardNull = Settings.DiscardNulls;
                // Only the Enable value turns DTR on; every other DTR control value leaves it off.
                SerialPort.DtrEnable = (Settings.DTRControl == SerialConnectionDTRControlFlows.Enable);
                // Built from the two XON/XOFF flags and the RTS setting; see GetHandshake for the
                // mapping.
                SerialPort.Handshake = GetHandshake(
                                                    Settings.InX, 
                                                    Settings.OutX, 
                                                    Settings.RTSControl);
                // The error character is cut to a byte, since ParityReplace takes a single byte
                // value.
                SerialPort.ParityReplace = (byte)Settings.ErrorChar;
                // As with DTR, only Enable sets RTS; the Handshake value is handled through the
                // Handshake property instead.
                SerialPort.RtsEnable = (Settings.RTSControl == SerialConnectionRTSControlFlows.Enable);
                SerialPort.StopBits = GetStopBits(Settings.StopBits);
                SerialPort.Parity = GetParity(Settings.Parity);

                // SerialPort.Open throws if the port is already open, so an open port is closed
                // first and reopened with the values just set. A throwing setter above skips both
                // the close and the open, leaving the values set before it applied.
                if (SerialPort.IsOpen)
                {
                    SerialPort.Close();
                }

                // Handlers are attached before opening, so events raised right after Open reach
                // them; Close detaches them again.
                SerialPort.DataReceived -= OnSerialPortDataReceived;
                SerialPort.ErrorReceived -= OnSerialPortErrorReceived;
                SerialPort.DataReceived += OnSerialPortDataReceived;
                SerialPort.ErrorReceived += OnSerialPortErrorReceived;
                SerialPort.Open();
                Logger.AddFormat(LogLevel.Debug, "Serieller Anschluß <{0}> geöffnet", "SerialConnection.Open", PortName);
            }
            catch (Exception ex)
            {
                Logger.AddFormat(LogLevel.Error, "Fehler <{0}> beim Öffnen des seriellen Anschlusses", "SerialConnection.Open", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Schließt die serielle Datenverbindung.
        /// </summary>
        /// <returns><b>true</b> wenn der Anschluß erfolgreich geschlossen wurde, sonst <b>false</b>.</returns>
        public bool Close()
        {
            // Checked first, so Close after Dispose fails even when the port is already closed.
            if (Disposed)
            {
                throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
            }
            
            // Closing an already closed port is only logged and still returns true.
            if (State != SerialConnectionState.Disconnected)
            {
                Logger.AddFormat(LogLevel.Debug, "Schließe seriellen Anschluß <{0}>", "SerialConnection.Close", PortName);
                // Detached before the port closes, so no DataReceived or Error is forwarded for a
                // port this object has closed.
                SerialPort.DataReceived -= OnSerialPortDataReceived;
                SerialPort.ErrorReceived -= OnSerialPortErrorReceived;
                SerialPort.Close();
                Logger.AddFormat(LogLevel.Debug, "Serieller Anschluß geschlossen", "SerialConnection.Close");
            }
            else
            {
                Logger.AddFormat(LogLevel.Debug, "Serieller Anschluß bereits geschlossen", "SerialConnection.Close");
            }

            // Every returning path reports success; failures from SerialPort.Close surface as
            // exceptions.
            return true;
        }

        /// <summary>
        /// Ändert die Verbindungsgeschwindigkeit für den seriellen Anschluß.
        /// </summary>
        /// <param name="speed">Die neue Verbindungsgeschwindigkeit.</param>
        /// <returns><b>true</b> wenn die Geschwindigkeit erfolgreich gesetzt wurde, sonst <b>false</b>.</returns>
        public bool SetConnectionSpeed(SerialConnectionSpeed speed)
        {
            // The rate is written to the port only; Settings.Speed keeps its old value, and the
            // next Open sets the rate from Settings again.
            SerialPort.BaudRate = (int)speed;
            return true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Handle auf einen seriellen Anschluß.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // No native handle is exposed; this always returns IntPtr.Zero.
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Liesst Daten von die Empfangsschlange des seriellen Anschlusses.
        /// </summary>
        public Byte[] Input
        {
            get
            {
                // Starts empty, so with nothing pending the result is a zero-length array, never
                // null.
                var array = new Byte[] {};
                // Loops until the receive buffer is empty, so bytes arriving while reading join
                // the same result. Example: 5 bytes pending and 3 more arriving during the first
                // read give 8 bytes.
                while (true)
                {
                    var bytesToRead = SerialPort.BytesToRead;
                    if (bytesToRead == 0)
                    {
                        break;
                    }
                    var buffer = new byte[bytesToRead];
                    // Read may return fewer bytes than requested, so only the first numBytesRead
                    // bytes of the buffer are appended.
                    var numBytesRead = SerialPort.Read(buffer, 0, bytesToRead);
                    array = ArrayEx.Concat(array, 
                                            ArrayEx.CopyRegion(buffer, 
                                                                0, 
                                                                numBytesRead));
                }

                return array;
            }
        }

        /// <summary>
        /// Sendet Daten am Ende der Übertragungsschlange des seriellen Anschlusses.
        /// </summary>
        public Byte[] Output
        {
            set
            {
                // Writes the whole array; a null value throws NullReferenceException at
                // value.Length before anything is sent.
                SerialPort.Write(value, 0, value.Length);
            }
        }

        /// <summary>
        /// Anzahl Zeichen im Ausgabepuffer.
        /// </summary>
        public Int32 OutBufferCount
        {
            get
            {
                return SerialPort.BytesToWrite;
            }
        }

        /// <summary>
        /// Anzahl Zeichen im Eingabepuffer.
        /// </summary>
        public Int32 InBufferCount
        {
            get
            {
                return SerialPort.BytesToRead;
            }
        }

        /// <summary>
        /// Status des seriellen Anschlusses (z.B. <i>SerialConnectionState.Connected</i>).
        /// </summary>
        public SerialConnectionState State
        {
            get
            {
                // Derived from SerialPort.IsOpen only; there is no separate connecting state.
                return SerialPort.IsOpen ? SerialConnectionState.Connected : SerialConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Name von dem zu verwendenden seriellen Anschluß (z.B. "COM1").
        /// </summary>
        public String PortName
        {
            get
            {
                return SerialPort.PortName;
            }
            set
            {
                // SerialPort rejects a name change while the port is open.
                SerialPort.PortName = value;
            }
        }

        /// <summary>
        /// Steuert ob für das angeschlossene Gerät eine Stromversorgung eingeschaltet ist.
        /// </summary>
        public bool PowerOnRequired
        {
            // Plain stored value, independent of the constructor parameter of the same name; it
            // starts false.
            get; 
            set;
        }

        /// <summary>
        /// Einstellungen zur Parametrierung der seriellen Datenverbindung.
        /// </summary>
        public SerialConnectionSettings Settings
        {
            get; 
            set;
        }

        /// <summary>
        /// Setzt oder liest den Zustand des Data Terminal Ready Pin.
        /// </summary>
        /// <returns> <b>1</b> bei gesetztem DtrPin bzw. lesendem DtrPin, sonst <b>0</b>.</returns>
        public bool DtrEnabled
        {
            get
            {
                return SerialPort.DtrEnable;
            }
            set
            {
                // Writes straight to the port and is not stored in Settings.DTRControl, so the
                // next Open overwrites it from Settings.
                SerialPort.DtrEnable = value;
            }
        }

        /// <summary>
        /// Setzt oder liest den Zustand des Request To Send Pin.
        /// </summary>
        /// <returns> <b>1</b> bei gesetztem RtsPin bzw. lesendem RtsPin, sonst <b>0</b>.</returns>
        public bool RtsEnabled
        {
            get
            {
                return SerialPort.RtsEnable;
            }
            set
            {
                // Writes straight to the port and is not stored in Settings.RTSControl, so the
                // next Open overwrites it from Settings.
                SerialPort.RtsEnable = value;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Wird bei einem seriellen Port Fehler aufgerufen.
        /// </summary>
        /// <param name="sender">Die auslösende Ressource.</param>
        /// <param name="e">Die Event Informationen.</param>
        private void OnSerialPortErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            // SerialPort raises this on a secondary thread, so subscribers run off the caller's
            // thread. Only the error type name is passed, e.g. "Frame" or "Overrun".
            if (Error != null)
            {
                Error(e.EventType.ToString());
            }
        }

        /// <summary>
        /// Wird bei Datenempfang auf dem seriellen Port aufgerufen.
        /// </summary>
        /// <param name="sender">Die auslösende Ressource.</param>
        /// <param name="e">Die Event Informationen.</param>
        private void OnSerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Raised on a SerialPort worker thread; no bytes are passed, so subscribers fetch them
            // through Input.
            if (DataReceived != null)
            {
                DataReceived();
            }
        }

        /// <summary>
        /// Dispose Methode.
        /// </summary>
        /// <param name="disposing"><b>true</b> wenn ein Dispose erfolgen soll, sonst <b>false</b>.</param>
        private void Dispose(bool disposing)
        {
            // Only the first Dispose(true) closes the port; later calls and the finalizer path do
            // nothing.
            if (disposing && !Disposed)
            {
                if (State != SerialConnectionState.Disconnected)
                {
                    Close();
                }

                // Set after Close, because Close throws once Disposed is true.
                Disposed = true;
            }
        }

        /// <summary>
        /// Liefert das Handshake Verhalten (siehe Interface "System.IO.Ports.Handshake").
        /// </summary>
        /// <param name="inX">Schnittstellen-Protokoll XON/XOFF zum Empfangen von Daten.</param>
        /// <param name="outX">Schnittstellen-Protokoll XON/XOFF zum Senden von Daten.</param>
        /// <param name="rtsControl">Arg des Einstellungs-Setups bezüglich Datenfluß von Request to Send.</param>
        /// <returns>Das zu verwendende Handshake Verhalten.</returns>
        private static Handshake GetHandshake(Boolean inX, Boolean outX, SerialConnectionRTSControlFlows rtsControl)
        {
            // Either direction flag selects software handshake, since System.IO.Ports has one
            // combined XON/XOFF mode. Mapping: XON/XOFF plus RTS Handshake gives
            // RequestToSendXOnXOff, RTS Handshake alone gives RequestToSend, XON/XOFF alone gives
            // XOnXOff, otherwise None.
            if (inX || outX)
            {
                if (rtsControl == SerialConnectionRTSControlFlows.Handshake)
                {
                    return Handshake.RequestToSendXOnXOff;
                }
            }
            else if (rtsControl == SerialConnectionRTSControlFlows.Handshake)
            {
                return Handshake.RequestToSend;
            }
            
            // Reached when RTS is not Handshake, or when neither flag is set.
            if (inX || outX)
            {
                return Handshake.XOnXOff;
            }

            return Handshake.None;
        }

        /// <summary>
        /// Liefert die Anzahl Stopbits in der die Daten versendet werden (siehe Interface "System.IO.Ports.StopBits").
        /// </summary>
        /// <param name="stopBits">Wert für die Anzahl Stopbits.</param>
        /// <returns>Die Anzahl der zu verwendenden Stopbits.</returns>
        private static StopBits GetStopBits(SerialConnectionStopBits stopBits)
        {
            // Unknown values throw; inside Open this becomes a false result.
            switch (stopBits)
            {
                case SerialConnectionStopBits.One:
                    return StopBits.One;
                case SerialConnectionStopBits.OnePointFive:
                    return StopBits.OnePointFive;
                case SerialConnectionStopBits.Two:
                    return StopBits.Two;
                default:
                    throw new NotSupportedException(String.Format("Nicht unterstütztes StopBit <{0}>", stopBits));
            }
        }

        /// <summary>
        /// Liefert den Paritätstyp mit dem empfangene Daten geprüft werden (siehe Interface "System.IO.Ports.Parity").
        /// </summary>
        /// <param name="parity">Parameter des Parität-Typ .</param>
        /// <returns>Das gewünschte Paritsbit-Verhalten.</returns>
        private static Parity GetParity(SerialConnectionParity parity)
        {
            // Unknown values throw; inside Open this becomes a false result.
            switch (parity)
            {
                case SerialConnectionParity.None:
                    return Parity.None;
                case SerialConnectionParity.Odd:
                    return Parity.Odd;
                case SerialConnectionParity.Even:
                    return Parity.Even;
                case SerialConnectionParity.Mark:
                    return Parity.Mark;
                case SerialConnectionParity.Space:
                    return Parity.Space;
                default:
                    throw new NotSupportedException(String.Format("Nicht unterstützte Parität <{0}>", parity));
            }
        }

        #endregion

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is skipped after an explicit Dispose, since the port has already been
            // closed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
