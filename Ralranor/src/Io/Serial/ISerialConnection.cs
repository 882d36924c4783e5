/*
 * Declares the serial-port contract: three delegate types for its events, enums for speed, parity,
 * stop bits, DTR and RTS control and connection state, the connection interface itself and a
 * factory for it. Port settings are chosen through these enums, and control-line changes arrive as
 * events that carry the new line state.
 */
using System;

namespace Ralranor.Io.Serial
{
    /// <summary>
    /// Ereignis eines seriellen Anschlusses ohne Daten.
    /// </summary>
    public delegate void SerialConnectionEvent();

    /// <summary>
    /// Ereignis einer geänderten Steuerleitung mit ihrem neuen Zustand.
    /// </summary>
    public delegate void SerialConnectionChangedEvent(bool newState);

    /// <summary>
    /// Fehlerereignis mit seiner Beschreibung.
    /// </summary>
    public delegate void SerialConnectionErrorEvent(string description);

    /// <summary>
    /// Baudraten; der Wert ist die Baudrate.
    /// </summary>
    public enum SerialConnectionSpeed
    {
        /// <summary>
        /// A cast to int gives the rate itself, e.g. (int)CBR_9600 is 9600.
        /// </summary>
        CBR_110 = 110,
        CBR_300 = 300,
        CBR_600 = 600,
        CBR_1200 = 1200,
        CBR_2400 = 2400,
        CBR_4800 = 4800,
        CBR_9600 = 9600,
        CBR_14400 = 14400,
        CBR_19200 = 19200,
        CBR_38400 = 38400,
        CBR_57600 = 57600,
        CBR_115200 = 115200,
        CBR_128000 = 128000,
        CBR_256000 = 256000
    }

    public enum SerialConnectionParity
    {
        None,
        Odd,
        Even,
        Mark,
        Space
    }

    /// <summary>
    /// Values are positions, not counts: One is 0, OnePointFive is 1, Two is 2.
    /// </summary>
    public enum SerialConnectionStopBits
    {
        One,
        OnePointFive,
        Two
    }

    public enum SerialConnectionDTRControlFlows
    {
        Disable,
        Enable,
        Handshake
    }

    /// <summary>
    /// Same modes as the DTR enum plus Toggle, so Disable, Enable and Handshake share the values 0
    /// to 2 in both types.
    /// </summary>
    public enum SerialConnectionRTSControlFlows
    {
        Disable,
        Enable,
        Handshake,
        Toggle
    }

    /// <summary>
    /// Disconnected is 0 and so the default value of this type.
    /// </summary>
    public enum SerialConnectionState
    {
        Disconnected,
        Connected
    }

    /// <summary>
    /// Ein serieller Anschluss (SerialConnection für Windows CE, SerialNetConnection für den Desktop).
    /// </summary>
    public interface ISerialConnection : IDisposable
    {
        /// <summary>
        /// The SerialConnectionEvent events carry no arguments; only the four line-change events
        /// pass the new state, and Error passes a description.
        /// </summary>
        event SerialConnectionEvent DataReceived;
        event SerialConnectionErrorEvent Error;
        event SerialConnectionEvent DataSent;
        event SerialConnectionEvent FlagCharReceived;
        event SerialConnectionEvent PowerEvent;
        event SerialConnectionEvent HighWater;
        event SerialConnectionChangedEvent DSRChange;
        event SerialConnectionChangedEvent RingChange;
        event SerialConnectionChangedEvent CTSChange;
        event SerialConnectionChangedEvent RLSDChange;

        bool Open();
        bool Close();
        bool SetConnectionSpeed(SerialConnectionSpeed speed);
        IntPtr Handle { get; }
        byte[] Input { get; }
        /// <summary>
        /// Output has no getter; data are handed over only by assigning an array.
        /// </summary>
        byte[] Output { set; }
        int OutBufferCount { get; }
        int InBufferCount { get; }
        SerialConnectionState State { get; }
        string PortName { get; set; }
        bool PowerOnRequired { get; }
        SerialConnectionSettings Settings { get; set; }
        bool DtrEnabled { get; set; }
        bool RtsEnabled { get; set; }
    }

    /// <summary>
    /// Erzeugt serielle Anschlüsse.
    /// </summary>
    public interface ISerialConnectionFactory
    {
        /// <summary>
        /// Create takes no arguments; PortName and Settings are settable on the returned
        /// connection, which is IDisposable.
        /// </summary>
        ISerialConnection Create();
    }
}
