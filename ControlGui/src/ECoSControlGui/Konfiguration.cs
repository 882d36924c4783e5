/*
 * Reads and writes typed settings in an INI file, each instance bound to one dotted section name.
 * The reader and file name are static, so all instances share the reader made by the most recent
 * root construction, and that constructor has to run before the others or any getter. When no INI
 * file exists yet, the root constructor copies a registry subtree into the reader. Child sections
 * are created on first access, cached, and named by appending to this instance's section.
 */
namespace ECoSControlGui
{
    using System;
    using System.IO;
    using Ralranor.Io;

    public class Konfiguration
    {
        private string m_RootKey;
        /// <summary>
        /// Cached child sections, each created once by its property below.
        /// </summary>
        private Konfiguration m_KonfigWindows;
        private Konfiguration m_KonfigLok;
        private Konfiguration m_KonfigSchaltartikel;
        private Konfiguration m_KonfigS88;
        private Konfiguration m_KonfigDrehscheibe;
        private Konfiguration m_KonfigVerbindung;

        /// <summary>
        /// Reuses the static file name left by an earlier root construction.
        /// </summary>
        public Konfiguration(Microsoft.Win32.RegistryKey baseKey, string subKeyName) : this(IniFilename, baseKey, subKeyName)
        {
        }

        /// <summary>
        /// Joins the shared static reader under the section baseKey.subKeyName.
        /// </summary>
        public Konfiguration(string baseKey, string subKeyName) : this(IniReader, baseKey, subKeyName)
        {
        }

        public Konfiguration(Ralranor.Io.IniReader iniReader, string baseKey, string subKeyName)
        {
            IniReader = iniReader;
            // Example: baseKey "Root" and subKeyName "Lok" give the section "Root.Lok".
            SubKeyName = string.Format("{0}.{1}", baseKey, subKeyName);
        }

        public Konfiguration(string iniFilename, Microsoft.Win32.RegistryKey baseKey, string subKeyName)
        {
            // Removes a file:\ prefix so a URI-style path works as a plain file path.
            if (iniFilename.StartsWith(@"file:\"))
            {
                iniFilename = iniFilename.Substring(@"file:\".Length);
            }
            if (baseKey == null)
            {
                // Without a base key the registry subtree is looked up under HKEY_LOCAL_MACHINE.
                baseKey = Microsoft.Win32.Registry.LocalMachine;
            }
            // The root section is always "Root", so children are named "Root.Lok", "Root.Windows"
            // and so on.
            SubKeyName = "Root";
            IniFilename = iniFilename;
            // Both branches create the reader the same way. Only a missing file triggers the
            // one-time import from the registry.
            if (File.Exists(IniFilename))
            {
                IniReader = new Ralranor.Io.IniReader(IniFilename, false);
            }
            else
            {
                IniReader = new Ralranor.Io.IniReader(IniFilename, false);
                // Opened read-only. A missing subkey leaves the new reader empty.
                Microsoft.Win32.RegistryKey key = baseKey.OpenSubKey(subKeyName, false);
                if (key != null)
                {
                    Convert(key, SubKeyName);
                }
            }
        }

        private void Convert(Microsoft.Win32.RegistryKey key, string section)
        {
            // Each registry subkey becomes its own section. For example, value X=10 under subkey
            // Windows becomes key X=10 in section Root.Windows.
            foreach (string str in key.GetSubKeyNames())
            {
                string subKeyName = string.Format("{0}.{1}", section, str);
                Convert(key.OpenSubKey(str), subKeyName);
            }
            foreach (string str2 in key.GetValueNames())
            {
                // Every registry value type is stored as its ToString text.
                string str3 = key.GetValue(str2).ToString();
                IniReader.SetKey(section, str2, str3);
            }
        }

        public bool GetValueBoolean(string identifier)
        {
            // Case-insensitive "true" or "1" count as true. Anything else, including a missing
            // key, gives false.
            string str = IniReader.GetKey(SubKeyName, identifier, "false").ToUpper();
            return ((str == "TRUE") || (str == "1"));
        }

        public bool GetValueBoolean(string identifier, bool def)
        {
            string str = IniReader.GetKey(SubKeyName, identifier, def ? "TRUE" : "FALSE").ToUpper();
            return ((str == "TRUE") || (str == "1"));
        }

        public DateTime GetValueDateTime(string identifier, DateTime def)
        {
            // The default goes through ToString and is parsed back with the current culture.
            // Unlike GetValueInt, text that cannot be parsed throws here.
            return DateTime.Parse(IniReader.GetKey(SubKeyName, identifier, def.ToString()));
        }

        public int GetValueInt(string identifier)
        {
            return GetValueInt(identifier, 0);
        }

        public int GetValueInt(string identifier, int def)
        {
            int num;
            string key = IniReader.GetKey(SubKeyName, identifier, def.ToString());
            try
            {
                // Example: "12" gives 12, while "abc" or a number outside the int range falls back
                // to def.
                num = int.Parse(key);
            }
            catch
            {
                num = def;
            }
            return num;
        }

        public string GetValueString(string identifier, string def)
        {
            return IniReader.GetKey(SubKeyName, identifier, def);
        }

        public void SetValue(string identifier, object val)
        {
            // The value is stored as its ToString text, so val must not be null.
            IniReader.SetKey(SubKeyName, identifier, val.ToString());
        }

        public Konfiguration KonfigDrehscheibe
        {
            get
            {
                if (this.m_KonfigDrehscheibe == null)
                {
                    // Children share the static reader. Called on a child, the section names nest
                    // further, such as "Root.Lok.Drehscheibe".
                    this.m_KonfigDrehscheibe = new Konfiguration(IniReader, this.RootKey, "Drehscheibe");
                }
                return this.m_KonfigDrehscheibe;
            }
        }

        public Konfiguration KonfigLok
        {
            get
            {
                if (this.m_KonfigLok == null)
                {
                    this.m_KonfigLok = new Konfiguration(IniReader, this.RootKey, "Lok");
                }
                return this.m_KonfigLok;
            }
        }

        public Konfiguration KonfigS88
        {
            get
            {
                if (this.m_KonfigS88 == null)
                {
                    this.m_KonfigS88 = new Konfiguration(IniReader, this.RootKey, "S88");
                }
                return this.m_KonfigS88;
            }
        }

        public Konfiguration KonfigSchaltartikel
        {
            get
            {
                if (this.m_KonfigSchaltartikel == null)
                {
                    this.m_KonfigSchaltartikel = new Konfiguration(IniReader, this.RootKey, "Schaltartikel");
                }
                return this.m_KonfigSchaltartikel;
            }
        }

        public Konfiguration KonfigVerbindung
        {
            get
            {
                if (this.m_KonfigVerbindung == null)
                {
                    this.m_KonfigVerbindung = new Konfiguration(IniReader, this.RootKey, "Verbindung");
                }
                return this.m_KonfigVerbindung;
            }
        }

        public Konfiguration KonfigWindows
        {
            get
            {
                if (this.m_KonfigWindows == null)
                {
                    this.m_KonfigWindows = new Konfiguration(IniReader, this.RootKey, "Windows");
                }
                return this.m_KonfigWindows;
            }
        }

        /// <summary>
        /// Static and shared by all instances, set only by the root constructor.
        /// </summary>
        private static string IniFilename { get; set; }

        private static Ralranor.Io.IniReader IniReader { get; set; }

        public string RootKey
        {
            get
            {
                // The section name doubles as the prefix for child sections.
                return this.SubKeyName;
            }
        }

        public string SubKeyName { get; private set; }
    }
}
