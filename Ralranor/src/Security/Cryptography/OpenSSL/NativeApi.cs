/*
 * Declares every native crypto entry point as an instance method of the INativeApi interface,
 * binds each one to an export of RalranorCrypto.dll in ExternalFunctions, and forwards interface
 * calls to those imports through DirectApi. Callers such as Din66291, Iso97962, RSA and VerifySig
 * reach the library only through the static Instance property, which creates a single DirectApi
 * lazily, guarded by a lock. Integer results are status codes interpreted by those callers,
 * boolean results report success, and ref length parameters carry a buffer capacity in and the
 * length written back out. The RSA_ and VerifySig_ groups depend on native state that must be
 * initialized, loaded with a key or certificate and only then used.
 */
using System.Runtime.InteropServices;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    internal class NativeApi
    {
        /// <summary>
        /// This is a private object, so no outside code can take this lock; it guards only the
        /// first creation of m_Instance.
        /// </summary>
        private static readonly object m_Lock = new object();
        /// <summary>
        /// The field is volatile so that a thread reading it outside the lock in Instance sees the
        /// reference once another thread has assigned it; it stays null until Instance is first
        /// read.
        /// </summary>
        private static volatile INativeApi m_Instance;

        /// <summary>
        /// Interface since the library imports are provided at compile time.
        /// </summary>
        internal interface INativeApi
        {
            /// <summary>
            /// In the shown callers, every ref length parameter has the same meaning: the caller
            /// passes the capacity of the output buffer and reads back the number of bytes written,
            /// then trims the result with ArrayEx.CopyRegion.
            /// </summary>
            int BN_ModExp(byte[] @in, int in_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] @out, ref int out_length);

            int CMS_Encrypt(byte[] @in, int in_length, byte[] cert, int cert_length, byte[] @out, ref int out_length, int out_format);

            int CMS_Decrypt(byte[] @in, int in_length, int in_format, byte[] cert, int cert_length, byte[] key, int key_length, byte[] @out, ref int out_length);

            /// <summary>
            /// Din66291.Sign reads a result of 0 as failure and, when sig_length comes back larger
            /// than the buffer, retries with a buffer of that size.
            /// </summary>
            int Din66291_Sign(byte[] data, int data_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] sig, ref int sig_length);

            /// <summary>
            /// Only a result of 1 counts as authentic in Din66291.Verify.
            /// </summary>
            int Din66291_Verify(byte[] sig, int sig_length, byte[] data, int data_length, byte[] exp, int exp_length, byte[] mod, int mod_length);

            /// <summary>
            /// The output length is passed by value, so the caller fixes the output size, which
            /// Iso97962 sets to the modulus length; callers treat a result of 1 as success.
            /// </summary>
            int Iso97962_Encrypt(byte[] message, int message_length, byte[] enc_data, int enc_data_length, byte[] pub_exponent, int pub_exponent_length, byte[] modulus, int modulus_length);

            /// <summary>
            /// Iso97962.Verify passes a null rem with a rem_length of 0 when there is no remainder;
            /// recv is sized to the signature length.
            /// </summary>
            int Iso97962_Verify(byte[] sig, int sig_length, byte[] rem, int rem_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] recv, ref int recv_length);

            int Iso97962_EMSR3_Sign(byte[] message, int message_length, byte[] signed_data, int signed_data_length, byte[] priv_exponent, int priv_exponent_length, byte[] modulus, int modulus_length);

            int Iso97962_EMSR3_Verify(byte[] sig, int sig_length, byte[] pub_exp, int pub_exp_length, byte[] modulus, int modulus_length, byte[] encoded_data, ref int encoded_data_length);

            /// <summary>
            /// The RSA functions share native state: RSA_Init must succeed first, RSA_SetPkcs8Key
            /// or RSA_SetPkcs8PubKey then loads a key, and RSA_Decrypt uses whichever key was
            /// loaded last. The RSA class tracks initialization in a flag.
            /// </summary>
            bool RSA_Init();

            void RSA_Deinit();

            bool RSA_SetPkcs8Key(byte[] pkcs8Data, int pkcs8DataSize);

            bool RSA_SetPkcs8PubKey(byte[] pkcs8Data, int pkcs8DataSize);

            /// <summary>
            /// RSA.Decrypt sizes decryptedData to the length of the encrypted input and passes that
            /// size as the capacity.
            /// </summary>
            bool RSA_Decrypt(byte[] encryptedData, int encryptedDataSize, byte[] decryptedData, ref int decryptedDataLength);

            bool RSA_PubKey_Decrypt(byte[] encryptedData, int encryptedDataSize, byte[] decryptedData, ref int decryptedDataLength);

            /// <summary>
            /// VerifySig uses these functions in order: Init, then SetPEM to set the current
            /// certificate, then Verification, which checks the signature against that certificate;
            /// a false result covers both a bad signature and an error.
            /// </summary>
            bool VerifySig_Init();

            void VerifySig_DeInit();

            bool VerifySig_SetPEM(byte[] data, int dataLength);

            bool VerifySig_Verification(byte[] msg, int msgLength, byte[] sig, int sigLength);
        }

        private sealed class ExternalFunctions
        {
            /// <summary>
            /// Every import names this library. P/Invoke resolves it on the first call to an
            /// import, so a missing DLL or export surfaces at that call as DllNotFoundException or
            /// EntryPointNotFoundException.
            /// </summary>
            private const string LibraryName = "RalranorCrypto.dll";

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_BN_ModExp")]
            internal static extern int BN_ModExp(byte[] @in, int in_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] @out, ref int out_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_CMS_Encrypt")]
            internal static extern int CMS_Encrypt(byte[] @in, int in_length, byte[] cert, int cert_length, byte[] @out, ref int out_length, int out_format);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_CMS_Decrypt")]
            internal static extern int CMS_Decrypt(byte[] @in, int in_length, int in_format, byte[] cert, int cert_length, byte[] key, int key_length, byte[] @out, ref int out_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_Din66291_Sign")]
            internal static extern int Din66291_Sign(byte[] data, int data_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] sig, ref int sig_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_Din66291_Verify")]
            internal static extern int Din66291_Verify(byte[] sig, int sig_length, byte[] data, int data_length, byte[] exp, int exp_length, byte[] mod, int mod_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_Iso97962_Encrypt")]
            internal static extern int Iso97962_Encrypt(byte[] message, int message_length, byte[] enc_data, int enc_data_length, byte[] pub_exponent, int pub_exponent_length, byte[] modulus, int modulus_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_Iso97962_Verify")]
            internal static extern int Iso97962_Verify(byte[] sig, int sig_length, byte[] rem, int rem_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] recv, ref int recv_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_Iso97962_EMSR3_Sign")]
            internal static extern int Iso97962_EMSR3_Sign(byte[] message, int message_length, byte[] signed_data, int signed_data_length, byte[] priv_exponent, int priv_exponent_length, byte[] modulus, int modulus_length);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_Iso97962_EMSR3_Verify")]
            internal static extern int Iso97962_EMSR3_Verify(byte[] sig, int sig_length, byte[] pub_exp, int pub_exp_length, byte[] modulus, int modulus_length, byte[] encoded_data, ref int encoded_data_length);

            /// <summary>
            /// Without a MarshalAs attribute, a bool return is marshaled as a 4-byte Win32 BOOL,
            /// and any nonzero value becomes true.
            /// </summary>
            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_RSA_Init")]
            internal static extern bool RSA_Init();

            /// <summary>
            /// The export is spelled DeInit while the managed method is RSA_Deinit; binding depends
            /// only on this EntryPoint string, including its case.
            /// </summary>
            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_RSA_DeInit")]
            internal static extern void RSA_Deinit();

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_RSA_SetPkcs8Key")]
            internal static extern bool RSA_SetPkcs8Key(byte[] pkcs8Data, int pkcs8DataSize);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_RSA_SetPkcs8PubKey")]
            internal static extern bool RSA_SetPkcs8PubKey(byte[] pkcs8Data, int pkcs8DataSize);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_RSA_Decrypt")]
            internal static extern bool RSA_Decrypt(byte[] encryptedData, int encryptedDataSize, byte[] decryptedData, ref int decryptedDataLength);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_RSA_PubKey_Decrypt")]
            internal static extern bool RSA_PubKey_Decrypt(byte[] encryptedData, int encryptedDataSize, byte[] decryptedData, ref int decryptedDataLength);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_VerifySig_Init")]
            internal static extern bool VerifySig_Init();

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_VerifySig_DeInit")]
            internal static extern void VerifySig_DeInit();

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_VerifySig_SetPEM")]
            internal static extern bool VerifySig_SetPEM(byte[] data, int dataLength);

            [DllImport(LibraryName, EntryPoint = "RalranorCrypto_VerifySig_Verification")]
            internal static extern bool VerifySig_Verification(byte[] msg, int msgLength, byte[] sig, int sigLength);
        }

        /// <summary>
        /// DirectApi implements INativeApi by passing each call unchanged to the matching import,
        /// with no argument checks of its own. Null and state checks therefore stay in the public
        /// wrapper classes.
        /// </summary>
        private sealed class DirectApi : INativeApi
        {
            /// <summary>
            /// ref parameters are forwarded with ref so that lengths written by native code reach
            /// the original caller.
            /// </summary>
            public int BN_ModExp(byte[] @in, int in_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] @out, ref int out_length)
            {
                return ExternalFunctions.BN_ModExp(@in, in_length, exp, exp_length, mod, mod_length, @out, ref out_length);
            }

            public int CMS_Encrypt(byte[] @in, int in_length, byte[] cert, int cert_length, byte[] @out, ref int out_length, int out_format)
            {
                return ExternalFunctions.CMS_Encrypt(@in, in_length, cert, cert_length, @out, ref out_length, out_format);
            }

            public int CMS_Decrypt(byte[] @in, int in_length, int in_format, byte[] cert, int cert_length, byte[] key, int key_length, byte[] @out, ref int out_length)
            {
                return ExternalFunctions.CMS_Decrypt(@in, in_length, in_format, cert, cert_length, key, key_length, @out, ref out_length);
            }

            public int Din66291_Sign(byte[] data, int data_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] sig, ref int sig_length)
            {
                return ExternalFunctions.Din66291_Sign(data, data_length, exp, exp_length, mod, mod_length, sig, ref sig_length);
            }

            public int Din66291_Verify(byte[] sig, int sig_length, byte[] data, int data_length, byte[] exp, int exp_length, byte[] mod, int mod_length)
            {
                return ExternalFunctions.Din66291_Verify(sig, sig_length, data, data_length, exp, exp_length, mod, mod_length);
            }

            public int Iso97962_Encrypt(byte[] message, int message_length, byte[] enc_data, int enc_data_length, byte[] pub_exponent, int pub_exponent_length, byte[] modulus, int modulus_length)
            {
                return ExternalFunctions.Iso97962_Encrypt(message, message_length, enc_data, enc_data_length, pub_exponent, pub_exponent_length, modulus, modulus_length);
            }

            public int Iso97962_Verify(byte[] sig, int sig_length, byte[] rem, int rem_length, byte[] exp, int exp_length, byte[] mod, int mod_length, byte[] recv, ref int recv_length)
            {
                return ExternalFunctions.Iso97962_Verify(sig, sig_length, rem, rem_length, exp, exp_length, mod, mod_length, recv, ref recv_length);
            }

            public int Iso97962_EMSR3_Sign(byte[] message, int message_length, byte[] signed_data, int signed_data_length, byte[] priv_exponent, int priv_exponent_length, byte[] modulus, int modulus_length)
            {
                return ExternalFunctions.Iso97962_EMSR3_Sign(message, message_length, signed_data, signed_data_length, priv_exponent, priv_exponent_length, modulus, modulus_length);
            }

            public int Iso97962_EMSR3_Verify(byte[] sig, int sig_length, byte[] pub_exp, int pub_exp_length, byte[] modulus, int modulus_length, byte[] encoded_data, ref int encoded_data_length)
            {
                return ExternalFunctions.Iso97962_EMSR3_Verify(sig, sig_length, pub_exp, pub_exp_length, modulus, modulus_length, encoded_data, ref encoded_data_length);
            }

            public bool RSA_Init()
            {
                return ExternalFunctions.RSA_Init();
            }

            public void RSA_Deinit()
            {
                ExternalFunctions.RSA_Deinit();
            }

            public bool RSA_SetPkcs8Key(byte[] pkcs8Data, int pkcs8DataSize)
            {
                return ExternalFunctions.RSA_SetPkcs8Key(pkcs8Data, pkcs8DataSize);
            }

            public bool RSA_SetPkcs8PubKey(byte[] pkcs8Data, int pkcs8DataSize)
            {
                return ExternalFunctions.RSA_SetPkcs8PubKey(pkcs8Data, pkcs8DataSize);
            }

            public bool RSA_Decrypt(byte[] encryptedData, int encryptedDataSize, byte[] decryptedData, ref int decryptedDataLength)
            {
                return ExternalFunctions.RSA_Decrypt(encryptedData, encryptedDataSize, decryptedData, ref decryptedDataLength);
            }

            public bool RSA_PubKey_Decrypt(byte[] encryptedData, int encryptedDataSize, byte[] decryptedData, ref int decryptedDataLength)
            {
                return ExternalFunctions.RSA_PubKey_Decrypt(encryptedData, encryptedDataSize, decryptedData, ref decryptedDataLength);
            }

            public bool VerifySig_Init()
            {
                return ExternalFunctions.VerifySig_Init();
            }

            public void VerifySig_DeInit()
            {
                ExternalFunctions.VerifySig_DeInit();
            }

            public bool VerifySig_SetPEM(byte[] data, int dataLength)
            {
                return ExternalFunctions.VerifySig_SetPEM(data, dataLength);
            }

            public bool VerifySig_Verification(byte[] msg, int msgLength, byte[] sig, int sigLength)
            {
                return ExternalFunctions.VerifySig_Verification(msg, msgLength, sig, sigLength);
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        internal static INativeApi Instance
        {
            get
            {
                // The fast path skips the lock once the instance exists, so later reads cost only
                // a volatile read.
                if (m_Instance == null)
                {
                    lock (m_Lock)
                    {
                        // Two threads can both see null at the first check; this second check
                        // inside the lock lets only the first one to enter create the instance.
                        if (m_Instance == null)
                        {
                            // Writing to the volatile field publishes the new instance to threads
                            // that read it without taking the lock.
                            m_Instance = new DirectApi();
                        }
                    }
                }
                // The result is never null once this point is reached, and every caller shares the
                // same DirectApi.
                return m_Instance;
            }

        }
    }
}
