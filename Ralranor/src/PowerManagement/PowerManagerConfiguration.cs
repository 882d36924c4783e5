/*
 * Holds the power manager settings as four flags and eight integer values, and converts them to
 * and from the fixed-layout PowerManagerConfigurationStruct. GetConfiguration builds a new struct
 * from the properties, and SetConfiguration copies a struct's values back into them. Neither
 * method checks ranges or converts units, so values pass through unchanged, negative ones
 * included.
 */
namespace Ralranor.PowerManagement
{
    using Structs;

    public class PowerManagerConfiguration
    {
        private bool m_EnablePowerManager;
        private bool m_PlaySoundOnStartUp;
        private bool m_RemountSdMMC;
        private bool m_DeviceLockApproved;
        private int m_SystemIdleTime;
        private int m_PowerOffScreenTime;
        private int m_PowerOnScreenTime;
        private int m_WaitForDeviceAttachTime;
        private int m_WaitForActivityTimeout;
        private int m_WaitForApplicationTime;
        private int m_InactivityTime;
        private int m_IdleTimeDelayAfterEnableAPO;

        /// <summary>
        /// Each initializer setter writes to its own byte offset, so the order here does not need
        /// to follow the buffer layout. Only the twelve settings are written; dwSize and the two
        /// reserved words keep the zero of the newly created buffer. For example,
        /// PowerOffScreenTime = 300 ends up as the int at offset 24.
        /// </summary>
        internal PowerManagerConfigurationStruct GetConfiguration()
        {
            return new PowerManagerConfigurationStruct
                {
                    dwWaitForDeviceAttachTime = WaitForDeviceAttachTime,
                    dwPowerOffScreenTime = PowerOffScreenTime,
                    dwPowerOnScreenTime = PowerOnScreenTime,
                    dwSystemIdleTime = SystemIdleTime,
                    dwWaitForActivityTimeout = WaitForActivityTimeout,
                    dwWaitForApplicationTime = WaitForApplicationTime,
                    dwInactivityTime = InactivityTime,
                    dwIdleTimeDelayAfterEnableAPO = IdleTimeDelayAfterEnableAPO,
                    bEnabled = EnablePowerManager,
                    bPlaySoundOnStartup = PlaySoundOnStartUp,
                    bRemountSdMMC = RemountSdMMC,
                    bDeviceLockApproved = DeviceLockApproved
                };
        }

        /// <summary>
        /// Reads each field through the struct's getters. A default struct that has no buffer yet
        /// gets a fresh zeroed one on first access, so every property here becomes 0 or false. The
        /// struct's dwSize and reserved words are ignored.
        /// </summary>
        internal void SetConfiguration(PowerManagerConfigurationStruct config)
        {
            WaitForDeviceAttachTime = config.dwWaitForDeviceAttachTime;
            PowerOffScreenTime = config.dwPowerOffScreenTime;
            PowerOnScreenTime = config.dwPowerOnScreenTime;
            SystemIdleTime = config.dwSystemIdleTime;
            WaitForActivityTimeout = config.dwWaitForActivityTimeout;
            WaitForApplicationTime = config.dwWaitForApplicationTime;
            InactivityTime = config.dwInactivityTime;
            IdleTimeDelayAfterEnableAPO = config.dwIdleTimeDelayAfterEnableAPO;
            EnablePowerManager = config.bEnabled;
            PlaySoundOnStartUp = config.bPlaySoundOnStartup;
            RemountSdMMC = config.bRemountSdMMC;
            DeviceLockApproved = config.bDeviceLockApproved;
        }

        /// <summary>
        /// Stored in the struct as the single byte 1 or 0 at offset 4.
        /// </summary>
        public bool EnablePowerManager
        {
            get => m_EnablePowerManager; 
            set => m_EnablePowerManager = value;
        }

        public bool PlaySoundOnStartUp
        {
            get => m_PlaySoundOnStartUp; 
            set => m_PlaySoundOnStartUp = value;
        }

        public bool RemountSdMMC
        {
            get => m_RemountSdMMC; 
            set => m_RemountSdMMC = value;
        }

        public bool DeviceLockApproved
        {
            get => m_DeviceLockApproved; 
            set => m_DeviceLockApproved = value;
        }

        /// <summary>
        /// Copied unchanged to the int at offset 20 of the struct; the other integer settings
        /// likewise map to one 4-byte slot each, from offset 24 to 48.
        /// </summary>
        public int SystemIdleTime
        {
            get => m_SystemIdleTime; 
            set => m_SystemIdleTime = value;
        }

        public int PowerOffScreenTime
        {
            get => m_PowerOffScreenTime; 
            set => m_PowerOffScreenTime = value;
        }

        public int PowerOnScreenTime
        {
            get => m_PowerOnScreenTime; 
            set => m_PowerOnScreenTime = value;
        }

        public int WaitForDeviceAttachTime
        {
            get => m_WaitForDeviceAttachTime; 
            set => m_WaitForDeviceAttachTime = value;
        }

        public int WaitForActivityTimeout
        {
            get => m_WaitForActivityTimeout; 
            set => m_WaitForActivityTimeout = value;
        }

        /// <summary>
        /// Maps to offset 44, while InactivityTime below maps to 40, the reverse of the order in
        /// which these properties are declared.
        /// </summary>
        public int WaitForApplicationTime
        {
            get => m_WaitForApplicationTime; 
            set => m_WaitForApplicationTime = value;
        }

        public int InactivityTime
        {
            get => m_InactivityTime; 
            set => m_InactivityTime = value;
        }

        public int IdleTimeDelayAfterEnableAPO
        {
            get => m_IdleTimeDelayAfterEnableAPO; 
            set => m_IdleTimeDelayAfterEnableAPO = value;
        }
    }
}
