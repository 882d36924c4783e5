using System;
using System.Security.Cryptography.X509Certificates;

namespace Ralranor.Security
{
    /// <summary>
    /// Verwaltung und Auslieferung von Schlüsseln der Station-zu-Station-Software.
    /// Der Quellcode enthält in verschlüsselter Form die zum Signieren und Verschlüsseln
    /// der Paket geeigneten Schlüssel.
    /// </summary>
    internal class Keys
    {
        /// <summary>
        /// Erzeugt eine Zeichenkette, die zum Aufbau von Subjectnamen für Zertifikate
        /// geeignet ist.
        /// </summary>
        /// <param name="owner">
        /// Die juristische Person oder Station, welche Inhaber des Zertifikats ist.
        /// </param>
        /// <param name="purpose">
        /// Der Zweck, für welchen das Zertifikat bestimmt ist.
        /// </param>
        /// <returns></returns>
        private static string BuildCommonName(string owner, string purpose)
        {
            // Joins owner and purpose with '|'. For example "Anyone" and a purpose "X" give
            // "Anyone|X". Neither part is checked for a '|' of its own, so a name containing one
            // cannot be split back unambiguously.
            return String.Concat(owner, '|', purpose);
        }

        /// <summary>
        /// Entschlüsselt die übergebenen Daten.
        /// </summary>
        /// <param name="data">Die zu entschlüsselnden Daten.</param>
        /// <returns>Die entschlüsselten Daten.</returns>
        private static byte[] Decrypt(byte[] data)
        {
            // Output always has the same length as the input; a zero-length input gives a
            // zero-length result.
            byte[] decrypted = new byte[data.Length];

            for (int i = 0; i < data.Length; i++)
            {
                // Each byte depends on its index i. The rotation amount cycles through 1..7,0
                // because of the mask with 7. The XOR operand is truncated to a byte by the cast:
                // for i = 0 it is (0+7)*39 = 273, whose low byte is 17. Reordering bytes therefore
                // changes the result.
                decrypted[i] = (byte)(BitConverterEx.Ror(data[i], (byte)((i + 1) & 7)) ^ (i + 7) * 39);
            }

            return decrypted;
        }

        /// <summary>
        /// Gibt die übergebenen Daten zurück oder null, wenn keine Daten übergeben werden.
        /// </summary>
        /// <param name="data">Die Daten.</param>
        /// <returns>Wenn es die Daten gibt, die Daten, ansonsten null.</returns>
        private static byte[] ReturnNullIfArrayIsEmpty(byte[] data)
        {
            // Turns a zero-length result into null, so a Key receives null rather than an empty
            // array for a missing certificate or private key.
            return data.Length <= 0 ? null : data;
        }

        /// <summary>
        /// Erzeugt eine Liste von Schlüsseln, die für eine Station-zu-Station-Kommunikation
        /// verwendet werden können.
        /// </summary>
        /// <returns>Die zu verwendenden Schlüssel.</returns>
        public static Key[] GetKeys()
        {
            // A new array and fresh decrypted copies are built on every call, so callers may
            // modify what they get back. The order of the entries is fixed by this list.
            return new Key[] { 
                new Key(BuildCommonName("Mobile Applications", KeyPurposes.DataTransfer), ReturnNullIfArrayIsEmpty(Decrypt(MobileApplicationsDataTransferCert)), ReturnNullIfArrayIsEmpty(Decrypt(MobileApplicationsDataTransferPKey))),
                new Key(BuildCommonName("Anyone", KeyPurposes.Test), ReturnNullIfArrayIsEmpty(Decrypt(AnyoneTestCert)), ReturnNullIfArrayIsEmpty(Decrypt(AnyoneTestPKey))),
                };
        }


        private static readonly byte[] MobileApplicationsDataTransferCert = new byte[]
        {
        };

        private static readonly byte[] MobileApplicationsDataTransferPKey = new byte[]
        {
        };

        private static readonly byte[] AnyoneTestCert = new byte[]
        {
        };

        private static readonly byte[] AnyoneTestPKey = new byte[]
        {
        };
    }
}
