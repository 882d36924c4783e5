using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    /// <summary>
    /// Class for calculation with RSA.
    /// </summary>
    public sealed class RSA
    {
        private static bool m_Initialized;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static bool Init()
        {
            Ensure.NotInitialized(m_Initialized);

            m_Initialized = NativeApi.Instance.RSA_Init();
            return m_Initialized;
        }

        /// <summary>
        /// Deinitializes this instance.
        /// </summary>
        public static void Deinit()
        {
            if (!m_Initialized)
            {
                return;
            }

            NativeApi.Instance.RSA_Deinit();
            m_Initialized = false;
        }

        /// <summary>
        /// Decrypts the specified PKCS 8 data.
        /// </summary>
        /// <param name="pkcs8Data">The PKC s8 data.</param>
        /// <param name="encryptedData">The encrypted data.</param>
        /// <param name="decryptedData">The decrypted data.</param>
        /// <param name="publicEncryption"><c>true</c> if the publicEncryption.</param>
        /// <returns>Returns true if there was no error in decrypting the data.</returns>
        public static bool Decrypt(byte[] pkcs8Data, byte[] encryptedData, out byte[] decryptedData, bool publicEncryption)
        {
            Ensure.Initialized(m_Initialized);
            Ensure.ArgumentNotNull(pkcs8Data, "pkcs8Data");
            Ensure.ArgumentNotNull(encryptedData, "encryptedData");

            decryptedData = null;

            bool result;

            try
            {
                if (publicEncryption)
                {
                    result = NativeApi.Instance.RSA_SetPkcs8PubKey(pkcs8Data, pkcs8Data.Length);
                }
                else
                {
                    result = NativeApi.Instance.RSA_SetPkcs8Key(pkcs8Data, pkcs8Data.Length);
                }

                if (result)
                {
                    var data = new byte[encryptedData.Length];
                    int dataLength = encryptedData.Length;

                    result &= NativeApi.Instance.RSA_Decrypt(encryptedData, encryptedData.Length, data, ref dataLength);
                    if (result)
                    {
                        decryptedData = ArrayEx.CopyRegion(data, 0, dataLength);
                    }
                }
            }
            catch
            {
                result = false;
            }


            return result;
        }

        /// <summary>
        /// Decrypts the specified PKCS 8 data.
        /// </summary>
        /// <param name="pkcs8Data">The PKC s8 data.</param>
        /// <param name="encryptedData">The encrypted data.</param>
        /// <param name="decryptedData">The decrypted data.</param>
        /// <returns>Returns true if there was no error in decrypting the data.</returns>
        public static bool Decrypt(byte[] pkcs8Data, byte[] encryptedData, out byte[] decryptedData)
        {
            return Decrypt(pkcs8Data, encryptedData, out decryptedData, false);
        }
    }
}
