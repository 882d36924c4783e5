using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    /// <summary>
    ///     Implements the basic DES algorithm. Encapsulates the functionality of the native DES DLL.
    /// </summary>
    public sealed class DES
    {
        private const string BuildChkSumFailed = "Das Bilden der Prüfsumme ist fehlgeschlagen!";
        private const string EncryptFailed = "Das Verchlüsseln ist fehlgeschlagen!";
        private const string DecryptFailed = "Das Entschlüsseln ist fehlgeschlagen!";
        private const string WeakKey = "Der Schlüssel ist ein schwacher Schlüssel!";
        private const string ParityError = "Die Parität des Schlüssels ist ungültig!";

        [System.Runtime.InteropServices.DllImport("RalranorCrypto.dll", EntryPoint = "RalranorCrypto_DES_ChkSumCBC")]
        private static extern int RalranorCrypto_DES_ChkSumCBC(byte[] key, int keySize, byte[] initVector, int initVectorSize, byte[] data, int dataSize, byte[] checkSum, ref int checkSumSize, bool checkKey);

        [System.Runtime.InteropServices.DllImport("RalranorCrypto.dll", EntryPoint = "RalranorCrypto_DES_EncryptCBC")]
        private static extern int RalranorCrypto_DES_EncryptCBC(byte[] key, int keySize, byte[] initVector, int initVectorSize, byte[] data, int dataSize, byte[] encrypted, ref int encryptedSize, bool updateIv, bool checkKey);

        [System.Runtime.InteropServices.DllImport("RalranorCrypto.dll", EntryPoint = "RalranorCrypto_DES_DecryptCBC")]
        private static extern int RalranorCrypto_DES_DecryptCBC(byte[] key, int keySize, byte[] initVector, int initVectorSize, byte[] data, int dataSize, byte[] decrypted, ref int decryptedSize, bool updateIv, bool checkKey);

        /// <summary>
        /// Creates the CBC checksum.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="initVector">The init vector.</param>
        /// <param name="data">The data.</param>
        /// <param name="checkKey">if set to <c>true</c> check key.</param>
        /// <returns>Returns the checksum.</returns>
        public static byte[] CreateCBCCheckSum(byte[] key, byte[] initVector, byte[] data, bool checkKey)
        {
            Ensure.ArgumentNotNull(key, "key");
            Ensure.ArgumentNotNull(initVector, "initVector");
            Ensure.ArgumentNotNull(data, "data");
            int checkSumSize = 8;
            var checkSum = new byte[checkSumSize];

            int result = RalranorCrypto_DES_ChkSumCBC(key, key.Length, initVector, initVector.Length, data, data.Length, checkSum, ref checkSumSize, checkKey);

            switch (result)
            {
                case 1: //means success
                    return checkSum;
                case -1:
                    throw new CryptoException(DES.ParityError, "");
                case -2:
                    throw new CryptoException(DES.WeakKey, "");
                default:
                    throw new CryptoException(DES.BuildChkSumFailed, "");
            }
        }

        /// <summary>
        /// Encrypts with CBC as in <see cref="DecryptCBC"/>.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="initVector">The init vector.</param>
        /// <param name="data">The data.</param>
        /// <param name="checkKey">The check key.</param>
        /// <param name="updateInitVector">The update init vector.</param>
        public static byte[] EncryptCBC(byte[] key, byte[] initVector, byte[] data, bool checkKey, bool updateInitVector)
        {
            Ensure.ArgumentNotNull(key, "key");
            Ensure.ArgumentNotNull(initVector, "initVector");
            Ensure.ArgumentNotNull(data, "data");

            int outputSize = data.Length;
            var output = new byte[outputSize];

            int result = RalranorCrypto_DES_EncryptCBC(key, key.Length, initVector, initVector.Length, data, data.Length, output, ref outputSize, updateInitVector, checkKey);

            switch (result)
            {
                case 1: //means success
                    return output;
                case -1:
                    throw new CryptoException(DES.ParityError, "");
                case -2:
                    throw new CryptoException(DES.WeakKey, "");
                default:
                    throw new CryptoException(DES.EncryptFailed, "");
            }
        }

        /// <summary>
        ///     Decrypts the given data using the given key and init vector. The mode used is CBC
        ///     (Cipher block chaining).
        /// </summary>
        /// <param name="key">The key to use for decryption.</param>
        /// <param name="initVector">The initialisation vector to use for the first round.</param>
        /// <param name="data">The data to decrypt.</param>
        /// <returns>Returns the result of the decryption.</returns>
        public static byte[] DecryptCBC(byte[] key, byte[] initVector, byte[] data, bool checkKey, bool updateInitVector)
        {
            Ensure.ArgumentNotNull(key, "key");
            Ensure.ArgumentNotNull(initVector, "initVector");
            Ensure.ArgumentNotNull(data, "data");

            int outputSize = data.Length;
            var output = new byte[outputSize];

            int result = RalranorCrypto_DES_DecryptCBC(key, key.Length, initVector, initVector.Length, data, data.Length, output, ref outputSize, updateInitVector, checkKey);

            switch (result)
            {
                case 1: //means success
                    return output;
                case -1:
                    throw new CryptoException(DES.ParityError, "");
                case -2:
                    throw new CryptoException(DES.WeakKey, "");
                default:
                    throw new CryptoException(DES.DecryptFailed, "");
            }
        }
    }
}
