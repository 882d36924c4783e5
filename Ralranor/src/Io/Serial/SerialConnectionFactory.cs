/*
 * Keeps the settings given to its constructor and passes them to a new SerialConnection on every
 * Create call. Each connection from one factory therefore gets the same logger, port name and
 * power flags.
 */
using Ralranor.Log;

namespace Ralranor.Io.Serial
{
    public class SerialConnectionFactory : ISerialConnectionFactory
    {
        private ILogger m_Logger;
        private string m_PortName;
        private bool m_PowerOnRequired;
        private bool m_AllowPowerOffExplicitly;

        /// <summary>
        /// Passes false for allowPowerOffExplicitly.
        /// </summary>
        public SerialConnectionFactory(ILogger logger, string portName, bool powerOnRequired)
            : this(logger, portName, powerOnRequired, false)
        { }

        public SerialConnectionFactory(ILogger logger, string portName, bool powerOnRequired, bool allowPowerOffExplicitly)
        {
            m_Logger = logger;
            m_PortName = portName;
            m_PowerOnRequired = powerOnRequired;
            m_AllowPowerOffExplicitly = allowPowerOffExplicitly;
        }

        public ISerialConnection Create()
        {
            return new SerialConnection(m_Logger, m_PortName, m_PowerOnRequired, m_AllowPowerOffExplicitly);
        }
    }
}
