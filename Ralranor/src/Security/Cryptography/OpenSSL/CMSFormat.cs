namespace Ralranor.Security.Cryptography.OpenSSL
{
    /// <summary>
    /// Encoding of CMS data as the native library reads and writes it.
    /// </summary>
    public enum CMSFormat
    {
        /// <summary>
        /// Output as binary DER; input recognized by its content (DER, PEM or S/MIME).
        /// </summary>
        Automatic = 0,

        /// <summary>
        /// S/MIME message with the Base64-encoded CMS structure.
        /// </summary>
        SMIME = 1
    }
}
