using Ralranor.Log;

namespace Ralranor.Io.Serial
{
    /// <summary>
    /// Factory-Klasse die SerialNetConnection Objekte zur Verfügung stellt.
    /// </summary>
    public class SerialNetConnectionFactory: ISerialConnectionFactory
    {
        private ILogger m_Logger;
        private string m_PortName;
        private bool m_PowerOnRequired;
        private bool m_AllowPowerOffExplicitly;

        /// <summary>
        /// Initialisiert eine neu Instanz der Klasse SerialNetConnectionFactory.
        /// </summary>
        public SerialNetConnectionFactory(ILogger logger, string portName, bool powerOnRequired)
            : this(logger, portName, powerOnRequired, false)
        {
        }

        /// <summary>
        /// Initialisiert eine neu Instanz der Klasse SerialNetConnectionFactory.
        /// </summary>
        public SerialNetConnectionFactory(ILogger logger, string portName, bool powerOnRequired, bool allowPowerOffExplicitly)
        {
            m_Logger = logger;
            m_PortName = portName;
            m_PowerOnRequired = powerOnRequired;
            m_AllowPowerOffExplicitly = allowPowerOffExplicitly;
        }

        /// <summary>
        /// Erzeugen einer neuen Instanz der Klasse SerialNetConnection
        /// </summary>
        public ISerialConnection Create()
        {
            // Passes the values captured in the constructor unchanged, so each call returns a new,
            // separate connection configured alike. The factory keeps no reference to it, so the
            // caller owns and disposes it.
            return new SerialNetConnection(m_Logger, m_PortName, m_PowerOnRequired, m_AllowPowerOffExplicitly);
        }
    }
}
