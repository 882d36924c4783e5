using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    /// <summary>
    /// Signtype with Appendix, defined in ISO/IEC 9796-2:1997(E).
    /// </summary>
    public sealed class Iso97962
    {
        private const int ISO97962_ERROR_PARAMETER = -1;
        private const int ISO97962_ERROR_OUTBUFFER_TOO_SMALL = -2;
        private const int ISO97962_ERROR_KEYWIDTH_MISMATCH = -3;
        private const int ISO97962_ERROR_OUT_OF_MEMORY = -4;

        private const int ISO97962_ERROR = 0;

        private const int ISO97962_VERIFY_AUTHENTIC = 1;
        private const int ISO97962_VERIFY_NOT_AUTHENTIC = 2;

        /// <summary>
        /// Verifies the specified signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="remainder">The remainder.</param>
        /// <param name="exponent">The exponent.</param>
        /// <param name="modulus">The modulus.</param>
        /// <param name="recoverableData">The recoverable data.</param>
        /// <returns>Returns true if the signature is okay.</returns>
        public static bool Verify(byte[] signature, byte[] remainder, byte[] exponent, byte[] modulus, out byte[] recoverableData)
        {
            Ensure.ArgumentNotNull(signature, "signature");
            Ensure.ArgumentNotNull(exponent, "exponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            var recoverable = new byte[signature.Length];
            int recoverableLength = recoverable.Length;

            int signatureStatus = NativeApi.Instance.Iso97962_Verify(signature, signature.Length, remainder, (remainder != null ? remainder.Length : 0), exponent, exponent.Length, modulus, modulus.Length, recoverable, ref recoverableLength);

            if (signatureStatus == ISO97962_VERIFY_AUTHENTIC)
            {
                recoverableData = ArrayEx.CopyRegion(recoverable, 0, recoverableLength);
                return true;
            }
            else
            {
                recoverableData = null;
                return false;
            }
        }

        /// <summary>
        /// Signiert eine Message mit EMSR3 (nach der Codierung).
        /// </summary>
        /// <param name="message">An array with at least one entry. For information about
        /// size of the array see <see cref="PublicModulus.DataCapacity"/> class.</param>
        /// <param name="privateExponent">The private exponent.</param>
        /// <param name="modulus">The modulusKomponente des Signatur-Schlüssels.</param>
        /// <returns>
        /// Returns EMSR3 signature as big endian encoded array with size in bytes = size of keyfile in bits.
        /// </returns>
        public static byte[] SignEMSR3(byte[] message, byte[] privateExponent, byte[] modulus)
        {
            Ensure.ArgumentNotNull(message, "message");
            Ensure.ArgumentNotNull(privateExponent, "privateExponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            var signedData = new byte[modulus.Length];
            int signatureStatus = NativeApi.Instance.Iso97962_EMSR3_Sign(message, message.Length, signedData, signedData.Length, privateExponent, privateExponent.Length, modulus, modulus.Length);

            if (signatureStatus != ISO97962_VERIFY_AUTHENTIC)
            {
                throw new CryptoException("Das Bilden der Signatur ist fehlgeschlagen", "Iso97962.Sign");
            }
            return signedData;
        }

        /// <summary>
        /// Verschlüsselt eine Nachricht asymmetrisch.
        /// </summary>
        /// <param name="message">An array with at leat one entry containing the message to encrypt.</param>
        /// <param name="exponent">The public exponent.</param>
        /// <param name="modulus">The modulus.</param>
        /// <returns>Returns a big endian encoded array with size in bytes = size of keyfile in bits.</returns>
        public static byte[] Encrypt(byte[] message, byte[] exponent, byte[] modulus)
        {
            Ensure.ArgumentNotNull(message, "message");
            Ensure.ArgumentNotNull(exponent, "exponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            var encData = new byte[modulus.Length];
            int encryptResult = NativeApi.Instance.Iso97962_Encrypt(message, message.Length, encData, encData.Length, exponent, exponent.Length, modulus, modulus.Length);

            if (encryptResult != ISO97962_VERIFY_AUTHENTIC)
            {
                throw new CryptoException("Das Verschlüsseln der Nachricht ist fehlgeschlagen!", "Iso97962.Encrypt");
            }
            return encData;
        }

        /// <summary>
        /// Überprüft Signatur einer nach EMSR3-codierten Nachricht, decodiert sie und gibt die codierten Daten zurück.
        /// </summary>
        /// <param name="message">Eine codierte und signierte Nachricht.</param>
        /// <param name="publicExponent">Public Exponent des Schlüssels.</param>
        /// <param name="modulus">Modulus des Schlüssels.</param>
        /// <param name="data">The decoded data.</param>
        public static void VerifyEMSR3Encoded(byte[] message, byte[] publicExponent, byte[] modulus, out byte[] data)
        {
            Ensure.ArgumentNotNull(message, "message");
            Ensure.ArgumentNotNull(publicExponent, "publicExponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            data = new byte[modulus.Length];
            int dataLength = modulus.Length;

            int vfyResult = NativeApi.Instance.Iso97962_EMSR3_Verify(message, message.Length, publicExponent, publicExponent.Length, modulus, modulus.Length, data, ref dataLength);

            if (vfyResult != ISO97962_VERIFY_AUTHENTIC)
            {
                throw new CryptoException("Das Prüfen der Signatur ist fehlgeschlagen!", "Iso97962.VerifyEMSR3Encoded");
            }

            data = ArrayEx.CopyRegion(data, 0, dataLength);
        }
    }
}
