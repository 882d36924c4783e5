/*
 * Serves keys from a table loaded once from Keys.GetKeys and looked up by owner and purpose. Under
 * a lock, GetKey loads the table on first use and finds the first entry whose CommonName equals
 * owner + "|" + purpose. It returns a new Key built from that entry through ArrayEx.Clone. The
 * private part is added only on request and throws if absent, and an unknown name also throws.
 */
using System;
using Ralranor;
using Ralranor.Infrastructure;
using Ralranor.Security;

namespace Ralranor.Security
{
    public class EmbeddedKeyStore
    {
        /// <summary>
        /// Guards both the one-time load and the search of m_Keys.
        /// </summary>
        private static readonly Object m_InstanceLock = new object();
        /// <summary>
        /// Stays null until the first GetKey call.
        /// </summary>
        private static Key[] m_Keys;

        /// <summary>
        /// Liefert den Schlüssel zurück
        /// </summary>
/// <param name="owner">Verwender des Schlüssel</param>
/// <param name="purpose">Verwendungszweck des Schlüssel</param>
        /// <returns>Schlüssel inkl. zugehörigem Zertifikat</returns>
        public static Key GetKey(string owner, string purpose)
        {
            // Returns the certificate only, so PKey stays null in the result.
            return GetKey(owner, purpose, false);
        }

		/// <summary>
		/// Liefert den Schlüssel zurück
		/// </summary>
    /// <param name="owner">Verwender des Schlüssel</param>
    /// <param name="purpose">Verwendungszweck des Schlüssel</param>
		/// <param name="includePrivateKey">Zusätzlicher privater Teil des Schlüssel</param>
		/// <returns>Schlüssel inkl. zugehörigem Zertifikat</returns>
		public static Key GetKey(string owner, string purpose, bool includePrivateKey)
        {
            // Null arguments are refused before the lock is taken.
            Ensure.ArgumentNotNull(owner, "owner");
            Ensure.ArgumentNotNull(purpose, "purpose");

            lock (m_InstanceLock)
            {
                if (m_Keys == null)
                {
                    m_Keys = Keys.GetKeys();
                }

                // Example: owner "Anyone" and purpose "Test" look for "Anyone|Test". The
                // comparison is ordinal and case-sensitive.
                string Indentifier = owner + "|" + purpose;
                foreach (Key _CurrKey in m_Keys)
                {
                    if (Indentifier.Equals(_CurrKey.CommonName))
                    {
                        Key k = new Key();
                        k.CommonName = _CurrKey.CommonName;
                        k.Certificate = ArrayEx.Clone(_CurrKey.Certificate);

                        if (includePrivateKey)
                        {
                            // A missing or empty private part is an error only when it was
                            // requested.
                            if (_CurrKey.PKey == null || _CurrKey.PKey.Length <= 0)
                            {
                                throw new Ralranor.Security.SecurityException("Der private Teil des Schlüssels ist nicht verfügbar!", "EmbeddedKeyStore.GetKey");
                            }
                            k.PKey = ArrayEx.Clone(_CurrKey.PKey);
                        }

                        return k;
                    }
                }
            }

            // Reached only when no entry matched.
            throw new Ralranor.Security.SecurityException("Der Schlüssel wurde nicht gefunden!", "EmbeddedKeyStore.GetKey");
        }
    }

    public struct Key
    {
        /// <summary>
        /// This is the owner|purpose text that GetKey matches.
        /// </summary>
        public string CommonName;
        public byte[] Certificate;
        public byte[] PKey;

        public Key(string commonName, byte[] certificate, byte[] pkey)
        {
            this.CommonName = commonName;
            this.Certificate = certificate;
            this.PKey = pkey;
        }
    }

    public class KeyOwners
    {
        public const string Anyone               = "Anyone";
		public const string MobileApplications   = "Mobile Applications";
    }

	  public class KeyPurposes
	  {
		  public static string Test = "Test";
		  public static string DataTransfer = "DT";
	  }

}
