using Ralranor.Infrastructure;

namespace Ralranor.Security.Cryptography.OpenSSL
{
    /// <summary>
    /// OpenSSL API implementation for signature verification.
    /// </summary>
    public sealed class VerifySig
    {
        private static bool m_Initialized;

        /// <summary>
        /// Initialize the COM interfaces.
        /// </summary>
        /// <returns>true for success, false for errors</returns>
        public static bool Init()
        {
            Ensure.NotInitialized(m_Initialized);

            m_Initialized = NativeApi.Instance.VerifySig_Init();
            return m_Initialized;
        }

        /// <summary>
        /// Deinitialize the COM interfaces.
        /// </summary>
        public static void Deinit()
        {
            if (!m_Initialized)
            {
                return;
            }

            NativeApi.Instance.VerifySig_DeInit();
            m_Initialized = false;
        }

        /// <summary>
        /// Decode a certifcate from PEM (Base64 DER) format and set it as current.
        /// </summary>
        /// <param name="certificate">the certificate in PEM (Base64 DER) format</param>
        /// <returns>true for success, false for errors</returns>
        public static bool SetCertificate(byte[] certificate)
        {
            Ensure.Initialized(m_Initialized);
            Ensure.ArgumentNotNull(certificate, "certificate");

            return NativeApi.Instance.VerifySig_SetPEM(certificate, certificate.Length);
        }

        /// <summary>
        /// Verify a binary signature.
        /// </summary>
        /// <param name="message">signed message</param>
        /// <param name="signature">the according signature</param>
        /// <returns>true for verification ok, false for invalid signatures or errors</returns>
        public static bool Verify(byte[] message, byte[] signature)
        {
            Ensure.Initialized(m_Initialized);
            Ensure.ArgumentNotNull(message, "message");
            Ensure.ArgumentNotNull(signature, "signature");

            return NativeApi.Instance.VerifySig_Verification(message, message.Length, signature, signature.Length);
        }
    }
}
