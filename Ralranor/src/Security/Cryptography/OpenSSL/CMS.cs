/*
 * Encrypts data for a certificate, and decrypts it with a certificate and private key, in CMS form
 * through the native library. Each call checks its arguments, guesses an output size and calls the
 * native routine. If that call fails while reporting a larger needed length, it retries once with
 * a buffer of that size. Success is a nonzero return with length set to the bytes written. Any
 * other outcome, or any exception other than CryptoException, leaves as a CryptoException with a
 * fixed message.
 */
using System;
using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    public sealed class CMS
    {
        private const string EncryptionFailed = "Die Verschlüsselung ist gescheitert!";
        private const string DecryptionFailed = "Die Entschlüsselung ist gescheitert!";

        /// <summary>
        /// S/MIME output is Base64 text, one character per 6 input bits, so it grows by a third,
        /// and a fixed 1024 bytes go on top. Example: 3000 bytes give 3000 * 8 / 6 + 1024 = 5024.
        /// Every other format, Automatic included, gets the input length plus 1024.
        /// </summary>
        private int EstimateOutputLength(int inputLength, CMSFormat outputFormat)
        {
            // Estimate maximum of output size
            if (outputFormat == CMSFormat.SMIME)
                return inputLength * 8 / 6 + 1024; // Base64
            else
                return inputLength + 1024;
        }

        public byte[] Encrypt(byte[] data, byte[] certificate)
        {
            return this.Encrypt(data, certificate, CMSFormat.Automatic);
        }

        public byte[] Encrypt(byte[] data, byte[] certificate, CMSFormat outputFormat)
        {
            Ensure.ArgumentNotNull(data, "data");
            Ensure.ArgumentNotNull(certificate, "certificate");
            Ensure.EnumMember(typeof(CMSFormat), outputFormat);

            try
            {
                // Allocate output buffer
                byte[] buffer = new byte[this.EstimateOutputLength(data.Length, outputFormat)];

                // Perform request
                int length = buffer.Length;
                if (NativeApi.Instance.CMS_Encrypt(data, data.Length, certificate, certificate.Length, buffer, ref length, (int)outputFormat) != 0)
                {
                    // Copy output
                    return ArrayEx.CopyRegion(buffer, 0, length);
                }
                else if (length > buffer.Length)
                {
                    // Retry using a larger buffer
                    buffer = new byte[length];
                    // On success the full retry buffer is returned, without trimming it to length.
                    if (NativeApi.Instance.CMS_Encrypt(data, data.Length, certificate, certificate.Length, buffer, ref length, (int)outputFormat) != 0)
                        return buffer;
                }

                // Reached when the first call failed without asking for more room, or when the
                // retry failed as well.
                throw new CryptoException(EncryptionFailed, "CMS.Encrypt");
            }
            catch (CryptoException)
            {
                // Rethrow already formatted exceptions
                throw;
            }
            catch (Exception ex)
            {
                // Format and rethrow any other exception
                throw new CryptoException(EncryptionFailed, "CMS.Encrypt", ex);
            }
        }

        public byte[] Decrypt(byte[] data, byte[] certificate, byte[] key)
        {
            return this.Decrypt(data, certificate, key, CMSFormat.Automatic);
        }

        public byte[] Decrypt(byte[] data, byte[] certificate, byte[] key, CMSFormat inputFormat)
        {
            Ensure.ArgumentNotNull(data, "data");
            Ensure.ArgumentNotNull(certificate, "certificate");
            Ensure.ArgumentNotNull(key, "key");
            Ensure.EnumMember(typeof(CMSFormat), inputFormat);

            try
            {
                // Allocate output buffer
                byte[] buffer = new byte[data.Length];

                // Perform request
                int length = buffer.Length;
                // The first try assumes the plaintext is no longer than the encrypted input; the
                // retry below covers the case where it is longer.
                if (NativeApi.Instance.CMS_Decrypt(data, data.Length, (int)inputFormat, certificate, certificate.Length, key, key.Length, buffer, ref length) != 0)
                {
                    // Copy output
                    return ArrayEx.CopyRegion(buffer, 0, length);
                }
                else if (length > buffer.Length)
                {
                    // Retry using a larger buffer
                    buffer = new byte[length];
                    if (NativeApi.Instance.CMS_Decrypt(data, data.Length, (int)inputFormat, certificate, certificate.Length, key, key.Length, buffer, ref length) != 0)
                        return buffer;
                }

                throw new CryptoException(DecryptionFailed, "CMS.Decrypt");
            }
            catch (CryptoException)
            {
                // Rethrow already formatted exceptions
                throw;
            }
            catch (Exception ex)
            {
                // Format and rethrow any other exception
                throw new CryptoException(DecryptionFailed, "CMS.Decrypt", ex);
            }
        }
    }
}
