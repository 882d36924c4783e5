/*
 * Signs and verifies data with a caller-supplied exponent and modulus by calling the native
 * library through NativeApi.Instance, turning its integer status codes into a byte array, a
 * boolean or a CryptoException. Sign retries once with a larger buffer when the native call fails
 * and reports a length bigger than the first buffer.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    public sealed class Din66291
    {
        private const string SigningFailed = "Die Signierung ist gescheitert!";

        /// <summary>
        /// Sign treats only 0 as failure; any other native result counts as success.
        /// </summary>
        private const int DIN66291_ERROR = 0;
        private const int DIN66291_OK = 1;

        /// <summary>
        /// Verify compares against the authentic code only, so 2, 0 or any unknown code all yield
        /// false.
        /// </summary>
        private const int DIN66291_VERIFY_AUTHENTIC = 1;
        private const int DIN66291_VERIFY_NOT_AUTHENTIC = 2;

        /// <summary>
        /// Signs the specified data using DIN66291.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="exponent">The exponent.</param>
        /// <param name="modulus">The modulus.</param>
        /// <returns>Returns the signed data.</returns>
        public static byte[] Sign(byte[] data, byte[] exponent, byte[] modulus)
        {
            Ensure.ArgumentNotNull(data, "data");
            Ensure.ArgumentNotNull(exponent, "exponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            try
            {
                // The buffer starts at the modulus length; the native call overwrites
                // signatureLength with the length it actually produced.
                var signature = new byte[modulus.Length];
                int signatureLength = signature.Length;
                int result = NativeApi.Instance.Din66291_Sign(data, data.Length, exponent, exponent.Length, modulus, modulus.Length, signature, ref signatureLength);

                if (result != DIN66291_ERROR)
                {
                    // Example: a 128-byte modulus with a reported length of 120 returns a 120-byte
                    // copy.
                    return ArrayEx.CopyRegion(signature, 0, signatureLength);
                }

                // A failed call that reports more than the buffer holds is taken as the required
                // size and retried once; on success that whole buffer is returned untrimmed.
                if (signatureLength > signature.Length)
                {
                    signature = new byte[signatureLength];
                    result = NativeApi.Instance.Din66291_Sign(data, data.Length, exponent, exponent.Length, modulus, modulus.Length, signature, ref signatureLength);

                    if (result != DIN66291_ERROR)
                    {
                        return signature;
                    }
                }

                throw new CryptoException(SigningFailed, "Din66291.Sign");
            }
            catch (CryptoException)
            {
                // CryptoException is rethrown as is so the general catch below does not wrap it a
                // second time.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, for example a failure to load or bind the native library, is
                // wrapped with the signing message and kept as the inner exception.
                throw new CryptoException(SigningFailed, "Din66291.Sign", e);
            }
        }

        /// <summary>
        /// Verifies the specified signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <param name="data">The data.</param>
        /// <param name="exponent">The exponent.</param>
        /// <param name="modulus">The modulus.</param>
        /// <returns>Returns true if the given signature is valid for the given data.</returns>
        public static bool Verify(byte[] signature, byte[] data, byte[] exponent, byte[] modulus)
        {
            Ensure.ArgumentNotNull(signature, "signature");
            Ensure.ArgumentNotNull(data, "data");
            Ensure.ArgumentNotNull(exponent, "exponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            int result = NativeApi.Instance.Din66291_Verify(signature, signature.Length, data, data.Length, exponent, exponent.Length, modulus, modulus.Length);

            // Native failures do not throw here; they simply report the signature as not
            // authentic.
            if (result == DIN66291_VERIFY_AUTHENTIC)
            {
                return true;
            }

            return false;
        }
    }
}
