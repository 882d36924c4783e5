/*
 * Adapts the framework MD5 to the HashAlgorithm steps: OnInit makes a fresh instance, OnProcess
 * feeds bytes into it, and OnFinish closes it and returns the 16-byte digest.
 */
namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// MD5 hash; the framework's MD5 does the computation.
    /// </summary>
    public sealed class MD5Algorithm : HashAlgorithm
    {
        private System.Security.Cryptography.MD5 m_Md5;

        public override int HashSize
        {
            get { return 128; }
        }

        protected override void OnInit()
        {
            m_Md5 = System.Security.Cryptography.MD5.Create();
        }

        protected override void OnProcess(byte[] data, int offset, int count)
        {
            m_Md5.TransformBlock(data, offset, count, null, 0);
        }

        protected override byte[] OnFinish()
        {
            // An empty final block completes the hash, and Hash can only be read after this call.
            m_Md5.TransformFinalBlock(new byte[0], 0, 0);
            return m_Md5.Hash;
        }
    }
}
