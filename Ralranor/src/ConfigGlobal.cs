/*
 * Holds the global, device-wide settings as one shared instance and keeps every directory setting
 * in two copies, one for the productive and one for the test environment. The public properties
 * pick which copy to read or write on each access, based on whether an indicator file exists in
 * ConfigBaseDir. Switching TestEnvironment therefore redirects ConfigDirectory,
 * ApplicationDirectory, DataDirectory, DataOutDirectory, MirrorDirectory and BackupDirectory at
 * once. Current builds the instance on first use through Load, which reads a settings file from
 * the base directory and then a second one from the config directory that the first file names.
 * Invalidate drops the instance so the next access to Current loads again.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
// Defaults
using Ralranor.Configuration;
using Ralranor.Localization;
using Ralranor.Log;
using System.Collections;
using Ralranor.Security.Cryptography;
using Ralranor.Io;
using Ralranor.Reflection;
using Ralranor.Resources;

namespace Ralranor 
{
    /// <summary>
    /// Config implementation (singleton) for global settings (workdirectory) for a device.
    /// </summary>
    public class ConfigGlobal : ConfigBase        {
        
        #region Defaults
        /// <summary>
        /// 0 = initial Editor Version
        /// </summary>
        const int ConfigGlobalVersion = 0;
        #endregion


        #region Constructors
        /// <summary>
        /// Builds an instance with every directory field null; Current uses it only to call Load
        /// and keeps the object that Load returns.
        /// </summary>
        public ConfigGlobal() : base()
        {
        }
        #endregion


        #region Singleton
        /// <summary>
        /// Shared instance behind Current; null means it has not been loaded yet or was dropped by
        /// Invalidate.
        /// </summary>
        private static ConfigGlobal  m_CurrentInstance = null;     
        #endregion

        #region Constants
        /// <summary>
        /// Only the presence of this file in ConfigBaseDir matters; TestEnvironment never reads its
        /// content.
        /// </summary>
        private const string TestEnvironmentIndicatorFilename       = "testenvironment.ralranor";
        #endregion

        #region Private member
        /// <summary>
        /// Each directory has a Prod and a Test copy; the getters of all pairs except mirror and
        /// backup throw on a null value outside an import.
        /// </summary>
        private string m_TempDirectory;
        private string m_ConfigDirectoryProd;
        private string m_ConfigDirectoryTest;
        private string m_ApplicationDirectoryProd;
        private string m_ApplicationDirectoryTest;
        private string m_DataDirectoryProd;
        private string m_DataDirectoryTest;
        private string m_DataOutDirectoryProd;
        private string m_DataOutDirectoryTest;
        private string m_MirrorDirectoryProd;
        private string m_MirrorDirectoryTest;
        private string m_BackupDirectoryProd;
        private string m_BackupDirectoryTest;
        private ArrayList m_AdminPasswordList;
        /// <summary>
        /// A single backslash, which Windows reads as the root of the current drive, so by default
        /// the indicator file is looked for there and the first settings file name is built from
        /// it.
        /// </summary>
        private string m_ConfigBaseDir = "\\";
        #endregion

        /// <summary>
        /// Loads in two steps because the location of the full settings is itself a setting: the
        /// file built from ConfigBaseDir supplies ConfigDirectory, and that directory holds the
        /// file loaded next.
        /// </summary>
        public override ConfigBase Load()
        {
            // Try to load base global Settings, for to read needed configDirectory
            ConfigGlobal configGlobalOld = (ConfigGlobal) Load(CreateFilename(ConfigBaseDir));
            // Load config file from config dir specified in ConfigGlobal at first start up (Default ConfigDirectory)
            try
            {
                // ConfigDirectory follows TestEnvironment, so this reads from the Prod or the Test
                // directory depending on the indicator file; if the read fails or the value is
                // unset, the exception is swallowed and the first result is kept.
                configGlobalOld = (ConfigGlobal) Load(CreateFilename(configGlobalOld.ConfigDirectory));
            }
            catch
            {
                // .ok. -> old not available, new one not exist
            }

            // Returns the second result when it loaded, otherwise the one read from the base
            // directory.
            return configGlobalOld;
        }

        /// <summary>
        /// Only clears the shared reference; instances already handed out keep their values, and
        /// the next read of Current runs Load again.
        /// </summary>
        public override void Invalidate()
        {
            // Invalidate sigleton
            m_CurrentInstance = null;
        }

        #region Properties
        /// <summary>
        /// Base Config directory of the system (Ralranor application)
        /// </summary>
        public string ConfigBaseDir
        {
            get
            {
                return m_ConfigBaseDir;
            }
            // Changing this moves where TestEnvironment looks for the indicator file, so the
            // Prod/Test routing of every directory property can flip with it.
            set
            {
                m_ConfigBaseDir = value;
            }
        }

        public override int Version
        {
            get
            {
                // Reports the ConfigGlobalVersion constant, 0.
                return ConfigGlobalVersion;
            }
        }

        public override string Name
        {
            get 
            {
                return "Global";
            }
        }

        public override string ReadableName
        {
            get 
            {
                // Looks the display name up through the resource key, so it follows the active
                // localization while Name stays fixed.
                return Resource.GetString("Systemeinstellungen");
            }
        }

        /// <summary>
        /// Current Singleton
        /// </summary>
        public static ConfigGlobal Current
        {
            get
            {
                if (m_CurrentInstance == null)
                {
                    // The new ConfigGlobal serves only to call Load; the object Load returns is
                    // what gets stored and handed out.
                    m_CurrentInstance = new ConfigGlobal().Load() as ConfigGlobal;                    
                }
                return m_CurrentInstance;
            }
            set
            {
                // Installs the given instance as is, bypassing Load; assigning null has the same
                // effect as Invalidate.
                m_CurrentInstance = value;
            }
        }

        protected override string Filename
        {
            // Built from the active environment's ConfigDirectory, so the file name changes when
            // TestEnvironment is toggled and throws while that directory is unset.
            get { return CreateFilename(ConfigDirectory); }
        }

        private string TestEnvironmentIndicatorFullFilename
        {
            // With the default ConfigBaseDir this gives \testenvironment.ralranor at the drive
            // root.
            get { return Path.Combine(ConfigBaseDir, TestEnvironmentIndicatorFilename); }
        }

        /// <summary>
        /// Temp File Directory
        /// </summary>
        [ObjectIoInfo("TempDirectory")]
        public string TempDirectory
        {
            get
            {
                // A null value is reported as a ConfigException unless ImportRunning is set, in
                // which case the getter returns null.
                if (m_TempDirectory == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_TempDirectory");
                }
                return m_TempDirectory;
            }
            set
            {
                // When ReadOnly is set the assignment is dropped without an error and Edited stays
                // unchanged; the same rule holds for every setter below.
                if (!ReadOnly)
                {
                    m_TempDirectory = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Config file directory, contains last value of active ConfigDirectory
        /// 
        /// </summary>
        public string ConfigDirectory
        {
            get
            {
                // Reads the indicator file on every access, so the choice of copy reflects the
                // file system at that moment rather than a cached flag.
                if (!TestEnvironment)
                {
                    return ConfigDirectoryProd;
                }
                else
                {
                    return ConfigDirectoryTest;
                }
            }
            set 
            {
                // Writes only the copy of the active environment; the other environment's copy
                // keeps its value.
                if (TestEnvironment)
                {
                    ConfigDirectoryTest = value;
                }
                else
                {
                    ConfigDirectoryProd = value;
                }
            }
        }
        /// <summary>
        /// Config file directory
        /// </summary>
        [ObjectIoInfo("ConfigDirectoryProd")]
        private string ConfigDirectoryProd
        {
            get
            {
                // Throws unless importing, so a loaded settings file that lacks this value makes
                // ConfigDirectory and Filename fail in the productive environment.
                if (m_ConfigDirectoryProd == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_ConfigDirectoryProd");
                }
                return m_ConfigDirectoryProd;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_ConfigDirectoryProd = value;
                    Edited = true;
                }
            }
        }
        /// <summary>
        /// Config file directory
        /// </summary>
        [ObjectIoInfo("ConfigDirectoryTest")]
        private string ConfigDirectoryTest
        {
            get
            {
                if (m_ConfigDirectoryTest == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_ConfigDirectoryTest");
                }
                return m_ConfigDirectoryTest;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_ConfigDirectoryTest = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Directory for application
        /// </summary>
        public string ApplicationDirectory
        {
            get
            {
                if (!TestEnvironment)
                {
                    return ApplicationDirectoryProd;
                }
                else
                {
                    return ApplicationDirectoryTest;
                }
            }
            set
            {
                if (TestEnvironment)
                {
                    ApplicationDirectoryTest = value;
                }
                else
                {
                    ApplicationDirectoryProd = value;
                }
            }
        }
        /// <summary>
        /// Directory for application
        /// </summary>
        [ObjectIoInfo("ApplicationDirectoryProd")]
        public string ApplicationDirectoryProd
        {
            // Unlike the other Prod/Test copies, both application directory copies are public, so
            // callers can read either environment's value regardless of TestEnvironment; both
            // still throw when unset.
            get
            {
                if (m_ApplicationDirectoryProd == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_ApplicationDirectoryProd");
                }
                return m_ApplicationDirectoryProd;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_ApplicationDirectoryProd = value;
                    Edited = true;
                }
            }
        }
        /// <summary>
        /// Directory for application
        /// </summary>
        [ObjectIoInfo("ApplicationDirectoryTest")]
        public string ApplicationDirectoryTest
        {
            get
            {
                if (m_ApplicationDirectoryTest == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_ApplicationDirectoryTest");
                }
                return m_ApplicationDirectoryTest;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_ApplicationDirectoryTest = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Current data directory
        /// </summary>
        public string DataDirectory
        {
            get
            {
                if (!TestEnvironment)
                {
                    return DataDirectoryProd;
                }
                else
                {
                    return DataDirectoryTest;
                }
            }
            set
            {
                if (TestEnvironment)
                {
                    DataDirectoryTest = value;
                }
                else
                {
                    DataDirectoryProd = value;
                }
            }
        }
        /// <summary>
        /// Data directory for Prod
        /// </summary>
        [ObjectIoInfo("DataDirectoryProd")]
        private string DataDirectoryProd
        {
            get
            {
                if (m_DataDirectoryProd == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_DataDirectoryProd");
                }
                return m_DataDirectoryProd;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_DataDirectoryProd = value;
                    Edited = true;
                }
            }
        }
        /// <summary>
        /// Data directory for Test
        /// </summary>
        [ObjectIoInfo("DataDirectoryTest")]
        private string DataDirectoryTest
        {
            get
            {
                if (m_DataDirectoryTest == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_DataDirectoryTest");
                }
                return m_DataDirectoryTest;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_DataDirectoryTest = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Current data out directory
        /// </summary>
        public string DataOutDirectory
        {
            get
            {
                if (!TestEnvironment)
                {
                    return DataOutDirectoryProd;
                }
                else
                {
                    return DataOutDirectoryTest;
                }
            }
            set
            {
                if (TestEnvironment)
                {
                    DataOutDirectoryTest = value;
                }
                else
                {
                    DataOutDirectoryProd = value;
                }
            }
        }
        /// <summary>
        /// Data directory for Prod
        /// </summary>
        [ObjectIoInfo("DataOutDirectoryProd")]
        private string DataOutDirectoryProd
        {
            get
            {
                if (m_DataOutDirectoryProd == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_DataOutDirectoryProd");
                }
                return m_DataOutDirectoryProd;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_DataOutDirectoryProd = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Data directory for Test
        /// </summary>
        [ObjectIoInfo("DataOutDirectoryTest")]
        private string DataOutDirectoryTest
        {
            get
            {
                if (m_DataOutDirectoryTest == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_DataOutDirectoryTest");
                }
                return m_DataOutDirectoryTest;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_DataOutDirectoryTest = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Current device's mirror directory
        /// </summary>
        public string MirrorDirectory
        {
            get
            {
                if (!TestEnvironment)
                {
                    return MirrorDirectoryProd;
                }
                else
                {
                    return MirrorDirectoryTest;
                }
            }
            set
            {
                if (TestEnvironment)
                {
                    MirrorDirectoryTest = value;
                }
                else
                {
                    MirrorDirectoryProd = value;
                }
            }
        }
        /// <summary>
        /// Mirror directory for Prod
        /// </summary>
        [ObjectIoInfo("MirrorDirectoryProd")]
        private string MirrorDirectoryProd
        {
            get
            {
                // Returns null when unset instead of throwing, unlike the config and data copies,
                // so callers of MirrorDirectory must expect null.
                return m_MirrorDirectoryProd;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_MirrorDirectoryProd = value;
                    Edited = true;
                }
            }
        }
        /// <summary>
        /// Mirror directory for Test
        /// </summary>
        [ObjectIoInfo("MirrorDirectoryTest")]
        private string MirrorDirectoryTest
        {
            get
            {
                return m_MirrorDirectoryTest;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_MirrorDirectoryTest = value;
                    Edited = true;
                }
            }
        }


        /// <summary>
        /// Currently used backup directory
        /// </summary>
        public string BackupDirectory
        {
            get
            {
                if (!TestEnvironment)
                {
                    return BackupDirectoryProd;
                }
                else
                {
                    return BackupDirectoryTest;
                }
            }
            set
            {
                if (TestEnvironment)
                {
                    BackupDirectoryTest = value;
                }
                else
                {
                    BackupDirectoryProd = value;
                }
            }
        }
        /// <summary>
        /// Backup directory for Prod
        /// </summary>
        [ObjectIoInfo("BackupDirectoryProd")]
        private string BackupDirectoryProd
        {
            get
            {
                // Like the mirror copies, an unset backup directory comes back as null with no
                // exception.
                return m_BackupDirectoryProd;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_BackupDirectoryProd = value;
                    Edited = true;
                }
            }
        }
        /// <summary>
        /// Backup directory for Test
        /// </summary>
        [ObjectIoInfo("BackupDirectoryTest")]
        private string BackupDirectoryTest
        {
            get
            {
                return m_BackupDirectoryTest;
            }
            set
            {
                if (!ReadOnly)
                {
                    m_BackupDirectoryTest = value;
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Get or set state if application herit TestEnvironment or ProductiveEnvironment
        /// </summary>
        public bool TestEnvironment
        {
            get
            {
                // No field holds this setting: its value is the existence of the indicator file,
                // so it carries no ObjectIoInfo attribute and is shared by every instance with the
                // same ConfigBaseDir.
                return FileEx.Exists(TestEnvironmentIndicatorFullFilename);
            }
            set
            {
                if (!ReadOnly)
                {
                    try
                    {   
                        if (value)
                        {                            
                            // Creates or overwrites a one-byte file; only its presence matters to
                            // the getter.
                            using (FileStreamEx fs = FileEx.Create(TestEnvironmentIndicatorFullFilename))
                            {
                                // Write 0 -> terminator
                                fs.WriteByte(0x0);
                            }
                        }
                        else
                        {
                            // Removing the file switches every routed directory property back to
                            // its Prod copy.
                            FileEx.Delete(TestEnvironmentIndicatorFullFilename);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any file error is rethrown as a ConfigException with the original
                        // exception inside.
                        throw new ConfigException("Fehler beim Setzen des Umgebungstyps", "ConfigGlobal.set_TestEnvironment", ex);
                    }
                    // Reads the file state back to confirm the switch took effect and throws if
                    // the indicator still disagrees with the requested value.
                    if (TestEnvironment != value)
                    {
                        throw new ConfigException("Umgebungstyp fehlerhaft gesetzt", "ConfigGlobal.set_TestEnvironment");
                    }
                    // Edited is set even though no field changed, since the switch alters which
                    // stored copies the routed properties expose.
                    Edited = true;
                }
            }
        }

        /// <summary>
        /// Admin password list
        /// </summary>
        [ObjectIoInfo("AdminPasswordList", typeof(string), ObjectIoInfoAttribute.EncryptObject.Yes)]
        public ArrayList AdminPasswordList
        {
            get
            {
                if (m_AdminPasswordList == null && !this.ImportRunning)
                {
                    throw new ConfigException("Wert nicht gesetzt", "ConfigGlobal.get_AdminPasswordList");
                }
                return m_AdminPasswordList;
            }
            set
            {
                if (!ReadOnly)
                {
                    // The ArrayList reference is stored as given, so later changes the caller
                    // makes to that list show up here without setting Edited.
                    m_AdminPasswordList = value;
                    Edited = true;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Goes through the property, so it throws the same ConfigException when the value is unset
        /// and no import is running.
        /// </summary>
        public string GetApplicationDirectoryProd()
        {
            return ApplicationDirectoryProd;
        }

        public string GetApplicationDirectoryTest()
        {
            return ApplicationDirectoryTest;
        }

        #endregion        

        #region EventHandler
        protected override bool OnConfigurationFileNotExisting()
        {
            // Answers false when the configuration file does not exist.
            return false;
        }

        #endregion
    }
}
