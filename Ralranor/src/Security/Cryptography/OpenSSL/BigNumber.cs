/*
 * Raises number to exponent modulo modulus through the native library. It follows the buffer
 * pattern also used in CMS: try once with a guessed buffer, retry once if the native call reports
 * needing more room, and turn every failure into a CryptoException.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    public sealed class BigNumber
    {
        private const string CalculationFailed = "Die Berechnung ist gescheitert!";

        public static byte[] ModExp(byte[] number, byte[] exponent, byte[] modulus)
        {
            Ensure.ArgumentNotNull(number, "number");
            Ensure.ArgumentNotNull(exponent, "exponent");
            Ensure.ArgumentNotNull(modulus, "modulus");

            try
            {
                // Allocate output buffer
                byte[] buffer = new byte[modulus.Length];

                // Perform request
                int length = buffer.Length;
                // A result taken modulo the modulus is smaller than it, so the modulus length is
                // the first guess. A nonzero return means success, and length then holds the
                // number of bytes written.
                if (NativeApi.Instance.BN_ModExp(number, number.Length, exponent, exponent.Length, modulus, modulus.Length, buffer, ref length) != 0)
                {
                    // Copy output
                    return ArrayEx.CopyRegion(buffer, 0, length);
                }
                else if (length > buffer.Length)
                {
                    // Retry using a larger buffer
                    buffer = new byte[length];
                    // On the retry the whole buffer is returned, without trimming it to length.
                    if (NativeApi.Instance.BN_ModExp(number, number.Length, exponent, exponent.Length, modulus, modulus.Length, buffer, ref length) != 0)
                        return buffer;
                }

                throw new CryptoException(CalculationFailed, "BigNumber.ModExp");
            }
            catch (CryptoException)
            {
                // Rethrow already formatted exceptions
                throw;
            }
            catch (Exception ex)
            {
                // Format and rethrow any other exception
                throw new CryptoException(CalculationFailed, "BigNumber.ModExp", ex);
            }
        }
    }
}
