using System;
using System.Runtime.InteropServices;
using System.Threading;
using OpenNETCF.IO.Serial;
using Ralranor.Native;

namespace Ralranor.Io.Serial
{
    /// <summary>
    /// Provides serial communication with an external device connected to a 
    /// com port using the Files and Serial System calls.
    /// </summary>
    public class SerialConnection: ISerialConnection
    {
        private const int FILE_DEVICE_SERIAL_PORT = 0x0000001b;
        private const int METHOD_BUFFERED = 0;
        private const int FILE_ANY_ACCESS = 0;

        private Ralranor.Log.ILogger m_Logger;
        private string m_PortName;
        private SerialConnectionSettings m_Settings;
        private Port m_Port;
        private bool m_Disposed;
        private bool m_PowerOnRequired;
        private bool m_AllowPowerOffExplicitly;
        private bool m_PoweredOn;

        /// <summary>
        /// Serieller Anschluß die Änderung der Clear To Send Leitung signalisiert
        /// </summary>
        public event SerialConnectionChangedEvent CTSChange;

        /// <summary>
        /// Event that occurs when the serial port has received data and the
        /// received characters are available to be read from the in buffer.
        /// </summary>
        public event SerialConnectionEvent DataReceived;

        /// <summary>
        /// Event that occurs after outgoing data has been sent.
        /// </summary>
        public event SerialConnectionEvent DataSent;

        /// <summary>
        /// Serieller Anschluß meldet DSR
        /// </summary>
        public event SerialConnectionChangedEvent DSRChange;

        /// <summary>
        /// Event that occurs when the EVTChar has been received on the serial port.
        /// </summary>
        public event SerialConnectionEvent FlagCharReceived;

        /// <summary>
        /// Event that occurs when the power management software signals a power event.
        /// </summary>
        public event SerialConnectionEvent PowerEvent;

        /// <summary>
        /// Event that occurs when the number of bytes in the inbound buffer crosses the high water mark.
        /// </summary>
        public event SerialConnectionEvent HighWater;

        /// <summary>
        /// Occurs when an error is reported by the serial port. The event handler delegate is called
        /// with a description of the error.
        /// </summary>
        public event SerialConnectionErrorEvent Error;

        /// <summary>
        /// Serieller Anschluß die Änderung der Ringanzeigeleitung Leitung signalisiert
        /// </summary>
        public event SerialConnectionChangedEvent RingChange;

        /// <summary>
        /// Serieller Anschluß die Änderung der Receive Line Signal Detect Leitung signalisiert
        /// </summary>
        public event SerialConnectionChangedEvent RLSDChange;

        /// <summary>
        /// Initialisiert eine neue Instanz der SerialConnection Klasse.
        /// </summary>
        public SerialConnection(Ralranor.Log.ILogger logger, string portName): this(logger, portName, false, false)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der SerialConnection Klasse.
        /// </summary>
        public SerialConnection(Ralranor.Log.ILogger logger, string portName, bool powerOnRequired)
            : this(logger, portName, powerOnRequired, false)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der SerialConnection Klasse.
        /// </summary>
        public SerialConnection(Ralranor.Log.ILogger logger, string portName, bool powerOnRequired, bool allowPowerOffExplicitly)
        {
            m_Logger = logger;
            // Normalises the name to the Win32 device form. "COM1:" becomes "\\.\COM1", and a name
            // that already starts with "\\.\" is kept as it is. A null name throws
            // NullReferenceException here. The PortName setter stores its value without this step.
            m_PortName = portName.StartsWith(@"\\.\") ? portName : @"\\.\" + portName.TrimEnd(':');
            m_PowerOnRequired = powerOnRequired;
            m_AllowPowerOffExplicitly = allowPowerOffExplicitly;
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~SerialConnection()
        {
            // Performs the same cleanup as Dispose for an instance that was never disposed.
            Dispose(false);
        }


        private Ralranor.Log.ILogger Logger
        {
            get
            {
                // A null logger is accepted. A LogNull instance is created on first use, so
                // logging calls need no null checks.
                if (m_Logger == null)
                {
                    m_Logger = new Ralranor.Log.LogNull();
                }
                return m_Logger;
            }
        }

        /// <summary>
        /// Sends the control code with a one-byte input of 1 and no output buffer. On failure it
        /// returns false with the Win32 error; on success it returns true with error 0.
        /// </summary>
        private bool EnablePowerSupply(IntPtr portHandle, out int error)
        {
            int bytesReturned = 0;
            // With the usual CTL_CODE layout (type << 16 | access << 14 | function << 2 | method),
            // type 0x1b with function 2048 gives 0x001B2000.
            bool result = WinApi.DeviceIoControl(
                                 portHandle, 
                                 WinApi.CTL_CODE(FILE_DEVICE_SERIAL_PORT, 2048, METHOD_BUFFERED, FILE_ANY_ACCESS),
                                 new byte [] { 1 }, 
                                 1, 
                                 new byte [] { }, 
                                 0, 
                                 ref bytesReturned, 
                                 IntPtr.Zero
                            ) != 0;
            if (result)
            {
                error = 0;
                return true;
            }
            else
            {
                error = Marshal.GetLastWin32Error();
                return false;
            }
        }

        /// <summary>
        /// Counterpart of EnablePowerSupply, with the same control code and an input byte of 0.
        /// </summary>
        private bool DisablePowerSupply(IntPtr portHandle, out int error)
        {
            int bytesReturned = 0;
            bool result = WinApi.DeviceIoControl(
                                 portHandle, 
                                 WinApi.CTL_CODE(FILE_DEVICE_SERIAL_PORT, 2048, METHOD_BUFFERED, FILE_ANY_ACCESS), 
                                 new byte [] { 0 }, 
                                 1, 
                                 new byte [] { }, 
                                 0, 
                                 ref bytesReturned, 
                                 IntPtr.Zero
                            ) != 0;
            if (result)
            {
                error = 0;
                return true;
            }
            else
            {
                error = Marshal.GetLastWin32Error();
                return false;
            }
        }

        /// <summary>
        /// Uses device type 32768 instead of FILE_DEVICE_SERIAL_PORT, so this is a different
        /// control code from the power on/off one, even though the function number is also 2048. No
        /// input or output data is passed.
        /// </summary>
        private bool AllowPowerOff(IntPtr portHandle, out int error)
        {
            int bytesReturned = 0;
            bool result = WinApi.DeviceIoControl(
                                 portHandle, 
                                 WinApi.CTL_CODE(32768, 2048, METHOD_BUFFERED, FILE_ANY_ACCESS), 
                                 null, 
                                 0, 
                                 null, 
                                 0, 
                                 ref bytesReturned, 
                                 IntPtr.Zero
                            ) != 0;
            if (result)
            {
                error = 0;
                return true;
            }
            else
            {
                error = Marshal.GetLastWin32Error();
                return false;
            }
        }

        /// <summary>
        /// These methods forward the Port events to this class's subscribers. Each is a no-op when
        /// nobody is subscribed.
        /// </summary>
        private void OnDataReceived()
        {
            if (DataReceived != null)
            {
                DataReceived();
            }
        }
        
        private void OnCTSChange(bool newState)
        {
            if (CTSChange != null)
            {
                CTSChange(newState);
            }
        }

        private void OnDSRChange(bool newState)
        {
            if (DSRChange != null)
            {
                DSRChange(newState);
            }
        }

        private void OnFlagCharReceived()
        {
            if (FlagCharReceived != null)
            {
                FlagCharReceived();
            }
        }

        private void OnHighWater()
        {
            if (HighWater != null)
            {
                HighWater();
            }
        }

        private void OnError(string description)
        {
            if (Error != null)
            {
                Error(description);
            }
        }

        private void OnPowerEvent()
        {
            if (PowerEvent != null)
            {
                PowerEvent();
            }
        }

        private void OnRingChange(bool newState)
        {
            if (RingChange != null)
            {
                RingChange(newState);
            }
        }

        private void OnRLSDChange(bool newState)
        {
            if (RLSDChange != null)
            {
                RLSDChange(newState);
            }
        }

        private void OnTxDone()
        {
            if (DataSent != null)
            {
                DataSent();
            }
        }

        /// <summary>
        /// Öffnet den seriellen Anschluß mit den aktuellen Einstellungen
        /// </summary>
        public bool Open()
        {
            // Bereits zerstört?
            if (m_Disposed == true)
            {
                throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
            }
            // Ist die Verbindung im richtigen Zustand?
            if (State == SerialConnectionState.Disconnected)
            {
                Logger.AddFormat(Log.LogLevel.Debug, "Öffne seriellen Anschluß <{0}>", "SerialConnection.Open",  PortName);

                // Portparameter zusammenstellen
                DetailedPortSettings details = new DetailedPortSettings();
                // Settings must be assigned before Open. A null Settings throws
                // NullReferenceException here, outside the try block, so the exception reaches the
                // caller.
                details.AbortOnError = Settings.AbortOnError;
                details.BasicSettings.BaudRate = Settings.Speed;
                details.BasicSettings.ByteSize = Settings.ByteSize;
                details.BasicSettings.Parity = Settings.Parity;
                details.BasicSettings.StopBits = Settings.StopBits;
                details.DiscardNulls = Settings.DiscardNulls;
                details.DSRSensitive = Settings.DSRSensitive;
                details.DTRControl = Settings.DTRControl;
                details.EOFChar = Settings.EOFChar;
                details.ErrorChar = Settings.ErrorChar;
                details.EVTChar = Settings.EVTChar;
                details.InX = Settings.InX;
                details.OutCTS = Settings.OutCTS;
                details.OutDSR = Settings.OutDSR;
                details.OutX = Settings.OutX;
                details.ReplaceErrorChar = Settings.ReplaceErrorChar;
                details.RTSControl = Settings.RTSControl;
                details.TxContinueOnXOff = Settings.TxContinueOnXOff;
                details.XoffChar = Settings.XoffChar;
                details.XonChar = Settings.XonChar;
                
                try
                {
                    // Handlers and options are set on the Port object before m_Port.Open, so they
                    // are in place and events are forwarded as soon as the port is open.
                    m_Port = new Port(PortName, details, 1024, 1024);
                    // Event-Handler einstellen
                    m_Port.CTSChange += new Port.CommChangeEvent(OnCTSChange);
                    m_Port.DataReceived += new Port.CommEvent(OnDataReceived);
                    m_Port.DSRChange += new Port.CommChangeEvent(OnDSRChange);
                    m_Port.FlagCharReceived += new Port.CommEvent(OnFlagCharReceived);
                    m_Port.HighWater += new Port.CommEvent(OnHighWater);
                    m_Port.OnError += new Port.CommErrorEvent(OnError);
                    m_Port.PowerEvent += new Port.CommEvent(OnPowerEvent);
                    m_Port.RingChange += new Port.CommChangeEvent(OnRingChange);
                    m_Port.RLSDChange += new Port.CommChangeEvent(OnRLSDChange);
                    m_Port.TxDone += new Port.CommEvent(OnTxDone);
                    // Sonstige Einstellungen
                    m_Port.UseCommEvents = Settings.UseCommEvents;
                    m_Port.ReadIntervalTimeout = Settings.ReadIntervalTimeout;
                    // Port öffnen
                    if (m_Port.Open() == true)
                    {
                        Logger.AddFormat(Log.LogLevel.Debug, "Serieller Anschluß <{0}, Handle: 0x{1:x8}> geöffnet", "SerialConnection.Open",  PortName, (int)m_Port.Handle);
                        // Soll Spannung an den seriellen anschluß angelegt werden?
                        if (PowerOnRequired == true)
                        {
                            Logger.AddFormat(Log.LogLevel.Debug, "Aktiviere Spannungsversorgung für seriellen Anschluß", "SerialConnection.Open");
                            int error;
                            // A failed power-up is only logged, so Open still returns true.
                            // m_PoweredOn stays false, so Close will not try to power the port
                            // down.
                            m_PoweredOn = EnablePowerSupply(m_Port.Handle, out error);
                            if (m_PoweredOn == true)
                            {
                                Logger.AddFormat(Log.LogLevel.Debug, "Spannungsversorgung für seriellen Anschluß aktiviert", "SerialConnection.Open");
                            }
                            else
                            {
                                Logger.AddFormat(Log.LogLevel.Warning, "Fehler <0x{0:x8}> beim Aktivieren der Spannungsversorgung für seriellen Anschluß", "SerialConnection.Open", error);
                            }
                        }
                        else
                        {
                            // Cleared so that a reopen without power-up never inherits the flag
                            // from an earlier session.
                            m_PoweredOn = false;
                        }
                        // Soll Abschalten des seriellen Anschlußes erlaubt werden?
                        if (m_AllowPowerOffExplicitly == true)
                        {
                            int error;
                            // A failure here is also only logged and does not fail Open. The flag
                            // can only be set through the constructor.
                            if (!AllowPowerOff(m_Port.Handle, out error))
                            {
                                Logger.AddFormat(Log.LogLevel.Warning, "Fehler <0x{0:x8}> beim Erlauben des Ausschaltens", "SerialConnection.Open", error);
                            }
                        }
                        // Erfolgreich
                        return true;
                    }
                    else
                    {
                        Logger.AddFormat(Log.LogLevel.Error, "Serieller Anschluß nicht geöffnet", "SerialConnection.Open");
                    }
                }
                catch (Exception e)
                {
                    Logger.AddFormat(Log.LogLevel.Error, "Fehler <{0}> beim Öffnen des seriellen Anschlusses", "SerialConnection.Open", e.Message);
                }
                // Reached after a failed open or an exception. Dropping the reference makes State
                // report Disconnected, so Open can be called again.
                m_Port = null;
            }
            else
            {
                // An open port is not reopened and false is returned, so changed Settings apply
                // only after Close and a new Open.
                Logger.AddFormat(Log.LogLevel.Warning, "Serieller Anschluß bereits geöffnet", "SerialConnection.Open");
            }
            return false;
        }


        /// <summary>
        /// Schließt den seriellen Anschluß.
        /// </summary>
        public bool Close()
        {
            // Bereits zerstört?
            if (m_Disposed == true)
            {
                throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
            }
            // Ist der Anschluß im richtigen Zustand?
            if (State != SerialConnectionState.Disconnected)
            {
                Logger.AddFormat(Log.LogLevel.Debug, "Schließe seriellen Anschluß <{0}, Handle: 0x{1:x8}>", "SerialConnection.Close", PortName, (int)m_Port.Handle);
                // Power is switched off only if this instance switched it on in Open. It happens
                // before m_Port.Close because the request needs the still-open handle.
                if (m_PoweredOn == true && m_Port.Handle != IntPtr.Zero)
                {
                    Logger.AddFormat(Log.LogLevel.Debug, "Deaktiviere Spannungsversorgung für seriellen Anschluß", "SerialConnection.Close");
                    int error;
                    if (DisablePowerSupply(m_Port.Handle, out error))
                    {
                        Logger.AddFormat(Log.LogLevel.Debug, "Spannungsversorgung für seriellen Anschluß deaktiviert", "SerialConnection.Close");
                    }
                    else
                    {
                        Logger.AddFormat(Log.LogLevel.Warning, "Fehler <0x{0:x8}> beim Deaktivieren der Spannungsversorgung für seriellen Anschluß", "SerialConnection.Close", error);
                    }
                }
                m_Port.Close();
                // Port-Objekt löschen
                m_Port = null;
                Logger.AddFormat(Log.LogLevel.Debug, "Serieller Anschluß geschlossen", "SerialConnection.Close");
            }
            else
            {
                Logger.AddFormat(Log.LogLevel.Debug, "Serieller Anschluß bereits geschlossen", "SerialConnection.Close");
            }
            // Returns true in every case, including when the port was already closed; only a
            // disposed instance throws.
            return true;
        }

        /// <summary>
        /// Wechselt die Baudrate des seriellen Anschlusses
        /// </summary>
        public bool SetConnectionSpeed(SerialConnectionSpeed speed)
        {
            // Bereits zerstört?
            if (m_Disposed == true)
            {
                throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
            }
            // Erfolgsstatus
            bool result = State == SerialConnectionState.Connected;
            // Baudrate ändern
            result = result && m_Port.SetBaudRate(speed);
            // Returns false without touching the port when it is not connected; the &&
            // short-circuit keeps a null m_Port from being used. Settings.Speed is not updated.
            return result;
        }

        /// <summary>
        /// Windows API Dateihandle des seriellen Anschlusses
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Bereits zerstört?
                if (m_Disposed == true)
                {
                    throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
                }
                // Anschluß vorhanden?
                if (m_Port == null)
                {
                    // Also zero after Close or a failed Open, since both drop m_Port.
                    return IntPtr.Zero;
                }
                return m_Port.Handle;
            }
        }

        /// <summary>
        /// Array mit den Bytes im Eingangspuffer
        /// </summary>
        public byte[] Input
        {
            get 
            {
                // Bereits zerstört?
                if (m_Disposed == true)
                {
                    throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
                }
                // Input, Output, the buffer counts, DtrEnabled and RtsEnabled need an open port,
                // because they use m_Port directly.
                return m_Port.Input; 
            }
        }

        /// <summary>
        /// Valid only while a Port object exists, as with Input.
        /// </summary>
        public int OutBufferCount { get { return m_Port.OutBufferCount; } }
        public int InBufferCount { get { return m_Port.InBufferCount; } }

        /// <summary>
        /// Gibt an ob der serielle Anschluß benutzt wird.
        /// </summary>
        public SerialConnectionState State
        {
            get 
            {
                // Bereits zerstört?
                if (m_Disposed == true)
                {
                    throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
                }
                // Connected requires both a Port object and an open port. Anything else counts as
                // Disconnected, including an instance that was never opened.
                if (m_Port != null && m_Port.IsOpen == true)
                {
                    return SerialConnectionState.Connected;
                }
                return SerialConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Name des Serieller Anschluß
        /// </summary>
        public string PortName
        {
            get
            {
                return m_PortName;
            }
            set
            {
                // Takes effect at the next Open.
                m_PortName = value;
            }
        }

        /// <summary>
        /// True, wenn Spannungsversorgung benötigt werden.
        /// </summary>
        public bool PowerOnRequired
        {
            get
            {
                return m_PowerOnRequired;
            }
            set
            {
                // Read only in Open, so a change takes effect at the next Open.
                m_PowerOnRequired = value;
            }
        }

        /// <summary>
        /// Einstellungen des seriellen Anschlußes
        /// </summary>
        public SerialConnectionSettings Settings
        {
            get
            {
                return m_Settings;
            }
            set
            {
                // The reference is stored, not copied, so later changes to that object affect the
                // next Open and ChangeSpeed.
                m_Settings = value;
            }
        }

        /// <summary>
        /// Zugriff auf den Ausgangspuffer des seriellen Anschlusses
        /// </summary>
        public byte[] Output
        {
            set
            {
                // Bereits zerstört?
                if (m_Disposed == true)
                {
                    throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
                }
                m_Port.Output = value;
            }
        }

        /// <summary>
        /// Zugriff auf die Leitung DTR des seriellen Anschlusses
        /// </summary>
        public bool DtrEnabled
        {
            get { return m_Port.DTREnable; }
            set { m_Port.DTREnable = value; }
        }

        /// <summary>
        /// Zugriff auf die Leitung RTS des seriellen Anschlusses
        /// </summary>
        public bool RtsEnabled
        {
            get { return m_Port.RTSEnable; }
            set { m_Port.RTSEnable = value; }
        }

        /// <summary>
        /// Setzt die Baudrate des seriellen Anschlusses zusammen mit Datenbits, Parität und
        /// Stop Bits aus den aktuellen Einstellungen neu.
        /// </summary>
        public void ChangeSpeed(SerialConnectionSpeed speed)
        {
            // Bereits zerstört?
            if (m_Disposed == true)
            {
                throw new ObjectDisposedException("SerialConnection", "Die serielle Datenverbindung ist bereits zerstört!");
            }
            // Requires an open port, since m_Port is used directly. It starts from the port's
            // current settings and overwrites baud rate, byte size, parity and stop bits, taking
            // the last three from Settings; all other fields keep their live values.
            // Settings.Speed is not changed, so the next Open uses the old Settings.Speed again.
            OpenNETCF.IO.Serial.BasicPortSettings tempSettings = m_Port.Settings;
            tempSettings.BaudRate = speed;
            tempSettings.ByteSize = Settings.ByteSize;
            tempSettings.Parity = Settings.Parity;
            tempSettings.StopBits = Settings.StopBits;
            m_Port.Settings = tempSettings;
        }

        /// <summary>
        /// Runs at most once, whether called from Dispose or from the finalizer. State is read
        /// before m_Disposed is set, so it does not throw here. An open port is closed, which also
        /// switches power off if Open switched it on.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                // Anschluß geöffnet?
                if (State != SerialConnectionState.Disconnected)
                {
                    Close();
                }
                m_Disposed = true;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already closed the port, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Einstellungen des seriellen Anschlusses einer Terminalverbindung
    /// </summary>
    public class SerialConnectionSettings
    {
        /// <summary>
        /// Defaults are 19200 baud, 8 data bits, transmission continuing on XOFF, comm events on
        /// and ReadIntervalTimeout 0. Nothing is validated. Values reach the port only in Open, or
        /// through ChangeSpeed for byte size, parity and stop bits.
        /// </summary>
        private SerialConnectionSpeed m_Speed = SerialConnectionSpeed.CBR_19200;
        private byte m_ByteSize = 8;
        private SerialConnectionParity m_Parity;
        private SerialConnectionStopBits m_StopBits;
        private SerialConnectionDTRControlFlows m_DTRControl;
        private SerialConnectionRTSControlFlows m_RTSControl;
        private bool m_OutCTS;
        private bool m_OutDSR;
        private bool m_DSRSensitive;
        private bool m_TxContinueOnXOff = true;
        private bool m_OutX;
        private bool m_InX;
        private bool m_ReplaceErrorChar;
        private bool m_DiscardNulls;
        private bool m_AbortOnError;
        /// <summary>
        /// Defaults are ASCII control codes: 17 (DC1) and 19 (DC3) for XON/XOFF, 21 (NAK) as the
        /// error replacement and 4 (EOT) as end of data. m_EVTChar stays 0.
        /// </summary>
        private char m_XonChar = (char)17;
        private char m_XoffChar = (char)19;
        private char m_ErrorChar = (char)21;
        private char m_EOFChar = (char)4;
        private char m_EVTChar;
        private bool m_UseCommEvents = true;
        private int m_ReadIntervalTimeout;

        /// <summary>
        /// Wartezeit in ms bis eine Leseroutine mit einem Timeout erfolgreich zurückkehrt wenn kein Zeichen gelesen wurde.
        /// </summary>
        public int ReadIntervalTimeout
        {
            get { return m_ReadIntervalTimeout; }
            set { m_ReadIntervalTimeout = value; }
        }

        /// <summary>
        /// Kontrolle ob Kommunikations-Events verwendet werden
        /// </summary>
        public bool UseCommEvents
        {
            get { return m_UseCommEvents; }
            set { m_UseCommEvents = value; }
        }

        /// <summary>
        /// Baudrate des Anschlusses
        /// </summary>
        public SerialConnectionSpeed Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        /// <summary>
        /// Anzahl der Datenbits pro Byte
        /// </summary>
        public byte ByteSize
        {
            get { return m_ByteSize; }
            set { m_ByteSize = value; }
        }

        /// <summary>
        /// Einstellung der Parität
        /// </summary>
        public SerialConnectionParity Parity
        {
            get { return m_Parity; }
            set { m_Parity = value; }
        }

        /// <summary>
        /// Anzahl der Stop Bits nach jedem Zeichen
        /// </summary>
        public SerialConnectionStopBits StopBits
        {
            get { return m_StopBits; }
            set { m_StopBits = value; }
        }

        /// <summary>
        /// Kontrolle des DTR Handshake
        /// </summary>
        public SerialConnectionDTRControlFlows DTRControl
        {
            get { return m_DTRControl; }
            set { m_DTRControl = value; }
        }

        /// <summary>
        /// Kontrolle des RTS Handshake
        /// </summary>
        public SerialConnectionRTSControlFlows RTSControl
        {
            get { return m_RTSControl; }
            set { m_RTSControl = value; }
        }

        /// <summary>
        /// Bestimmt ob der Ausgang von der CTS Leitung abhängt
        /// </summary>
        public bool OutCTS
        {
            get { return m_OutCTS; }
            set { m_OutCTS = value; }
        }

        /// <summary>
        /// Bestimmt ob der Ausgang von der DSR Leitung abhängt
        /// </summary>
        public bool OutDSR
        {
            get { return m_OutDSR; }
            set { m_OutDSR = value; }
        }

        /// <summary>
        /// Bestimmt ob DSR sensibel verarbeitet wird
        /// </summary>
        public bool DSRSensitive
        {
            get { return m_DSRSensitive; }
            set { m_DSRSensitive = value; }
        }

        /// <summary>
        /// Bestimmt ob die Übertragung fortgesetzt wird, wenn das Xoff Zeichen empfangen wird
        /// </summary>
        public bool TxContinueOnXOff
        {
            get { return m_TxContinueOnXOff; }
            set { m_TxContinueOnXOff = value; }
        }

        /// <summary>
        /// Bestimmt ob das Xoff Zeichen erkannt und gesendet wird
        /// </summary>
        public bool OutX
        {
            get { return m_OutX; }
            set { m_OutX = value; }
        }

        /// <summary>
        /// Bestimmt ob das Xoff/Xon erkannt und akzeptiert wird
        /// </summary>
        public bool InX
        {
            get { return m_InX; }
            set { m_InX = value; }
        }
        
        /// <summary>
        /// Bestimmt ob Fehlerzeichen ersetzt werden
        /// </summary>
        public bool ReplaceErrorChar
        {
            get { return m_ReplaceErrorChar; }
            set { m_ReplaceErrorChar = value; }
        }

        /// <summary>
        /// Bestimmt ob Nullzeichen verworfen werden
        /// </summary>
        public bool DiscardNulls
        {
            get { return m_DiscardNulls; }
            set { m_DiscardNulls = value; }
        }

        /// <summary>
        /// Bestimmt ob die Verbindung beim Auftritt eines Fehlers abgebrochen wird
        /// </summary>
        public bool AbortOnError
        {
            get { return m_AbortOnError; }
            set { m_AbortOnError = value; }
        }

        /// <summary>
        /// Kontrollzeichen - Übertragung fortsetzen
        /// </summary>
        public char XonChar
        {
            get { return m_XonChar; }
            set { m_XonChar = value; }
        }
        
        /// <summary>
        /// Kontrollzeichen - Übertragung anhalten
        /// </summary>
        public char XoffChar
        {
            get { return m_XoffChar; }
            set { m_XoffChar = value; }
        }
        
        /// <summary>
        /// Kontrollzeichen - ungültiges Zeichen bei der Paritätsprüfung 
        /// </summary>
        public char ErrorChar
        {
            get { return m_ErrorChar; }
            set { m_ErrorChar = value; }
        }
        
        /// <summary>
        /// Kontrollzeichen - Datenende
        /// </summary>
        public char EOFChar
        {
            get { return m_EOFChar; }
            set { m_EOFChar = value; }
        }

        /// <summary>
        /// Kontrollzeichen - Ereigniszeichen
        /// </summary>
        public char EVTChar
        {
            get { return m_EVTChar; }
            set { m_EVTChar = value; }
        }
    }
}
