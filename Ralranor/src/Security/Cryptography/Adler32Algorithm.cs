using System;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Implementation for the Adler32 checksum.
    /// </summary>
    public sealed class Adler32Algorithm : HashAlgorithm
    {
        private const int BASE = 65521; /* largest prime smaller than 65536 */
        /*
        NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
        */
        private const int NMAX = 5552;

        private uint m_S1;
        private uint m_S2;

        /// <summary>
        /// Gets the HashSize in bits.
        /// </summary>
        /// <value>The size of the hash.</value>
        public override int HashSize
        {
            get { return 32; }
        }

        /// <summary>
        /// Called when the initialization of the hash algorithm is required.
        /// </summary>
        protected override void OnInit()
        {
            this.m_S1 = 1;
            this.m_S2 = 0;
        }

        /// <summary>
        /// Called when new data has to be processed by the hash algorithm.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        protected override void OnProcess(byte[] data, int offset, int count)
        {
            try
            {
                while (count > 0)
                {
                    int n = (count < NMAX ? count : NMAX);
                    count -= n;

                    for (; n > 0; --n)
                    {
                        this.m_S1 = this.m_S1 + data[offset++];
                        this.m_S2 = this.m_S2 + this.m_S1;
                    }
                    this.m_S1 %= BASE;
                    this.m_S2 %= BASE;
                }
            }
            catch (CryptoException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "Adler32Algorithm.OnProcess", e);
            }
        }

        /// <summary>
        /// Called when the hash calculation is finished.
        /// </summary>
        /// <returns>Returns the completed hash.</returns>
        protected override byte[] OnFinish()
        {
            try
            {
                return BitConverterEx.GetBytes((this.m_S2 << 16) | (this.m_S1), BitConverterEndiness.Big);
            }
            catch (CryptoException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "Adler32Algorithm.Finish", e);
            }
        }
    }

    /// <summary>
    /// A factory for <see cref="Adler32Algorithm"/>.
    /// </summary>
    public class Adler32AlgorithmFactory : IHashAlgorithmFactory
    {
        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>Returns a new instance of <see cref="Adler32Algorithm"/>.</returns>
        public HashAlgorithm Create()
        {
            return new Adler32Algorithm();
        }
    }
}
