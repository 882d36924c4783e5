using System;
using System.Text;
using System.IO;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Base class for hash algorithms.
    /// </summary>
    public abstract class HashAlgorithm : ICryptoTransform
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HashAlgorithm"/> class.
        /// </summary>
        public HashAlgorithm()
        {
            Init();
        }

        /// <summary>
        /// Gets the size of the hash in bits.
        /// </summary>
        /// <value>The size of the hash in bits.</value>
        public abstract int HashSize { get; }

        /// <summary>
        /// Called when the initialization of the hash algorithm is required.
        /// </summary>
        protected abstract void OnInit();

        /// <summary>
        /// Called when new data has to be processed by the hash algorithm.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        protected abstract void OnProcess(byte[] data, int offset, int count);

        /// <summary>
        /// Called when the hash calculation is finished.
        /// </summary>
        /// <returns>Returns the completed hash.</returns>
        protected abstract byte[] OnFinish();

        /// <summary>
        /// Computes the hash value for the specified byte array.
        /// </summary>
        /// <param name="data">The input data for which to compute the hash.</param>
        /// <returns>Returns the computed hash code.</returns>
        public byte[] ComputeHash(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "Ungültige Daten");
            }
            return ComputeHash(data, 0, data.Length);
        }

        /// <summary>
        /// Computes the hash value for the specified region of the specified byte array.
        /// </summary>
        /// <param name="data">The input data for which to compute the hash.</param>
        /// <param name="offset">The offset into the byte array from which to begin using data.</param>
        /// <param name="count">The number of bytes in the byte array to use as data.</param>
        public byte[] ComputeHash(byte[] data, int offset, int count)
        {
            Init();
            Process(data, offset, count);
            Finish();
            return (byte[])m_Hash.Clone();
        }

        /// <summary>
        /// Computes the hash value for the specified Stream object.
        /// </summary>
        /// <param name="stream">The input to compute the hash code for.</param>
        public byte[] ComputeHash(System.IO.Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream", "Ungültiger Stream");
            }
            if (!stream.CanRead)
            {
                throw new ArgumentException("Stream nicht lesbar", "stream");
            }

            int bufsize = 4096;
            byte[] buffer = new byte[bufsize];

            this.Init();

            int n;
            while ((n = stream.Read(buffer, 0, bufsize)) > 0)
            {
                this.Process(buffer, 0, n);
            }

            this.Finish();

            return (byte[])m_Hash.Clone();
        }

        /// <summary>
        /// Gets the value of the computed hash code.
        /// </summary>
        /// <value>The value of the computed hash code.</value>
        public byte[] Hash
        {
            get
            {
                if (!this.m_Finished)
                {
                    throw new CryptoException("Hash-Berechnung noch nicht beendet", "HashAlgorithm.get_Hash");
                }
                return this.m_Hash;
            }
        }

        /// <summary>
        /// Gets the computed hash in hex-notation.
        /// </summary>
        /// <value>The computed hash hex text.</value>
        public string HashText
        {
            get
            {
                var sb = new StringBuilder();
                byte[] hash = this.Hash;
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.AppendFormat("{0:x2}", hash[i]);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Initializes the hash algorithm.
        /// </summary>
        private void Init()
        {
            this.m_Finished = false;
            OnInit();
        }

        /// <summary>
        /// Processes the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        private void Process(byte[] data, int offset, int count)
        {
            OnProcess(data, offset, count);
        }

        /// <summary>
        /// Finish this instance.
        /// </summary>
        private void Finish()
        {
            this.m_Hash = OnFinish();
            this.m_Finished = true;
        }

        #region ICryptoTransform Members

        /// <summary>
        /// Gets the size, in bytes, of the input data blocks.
        /// </summary>
        /// <returns>The size, in bytes, of the input data blocks.</returns>
        public int InputBlockSize
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the size, in bytes, of the output data blocks.
        /// </summary>
        /// <returns>The size, in bytes, of the output data blocks.</returns>        
        public int OutputBlockSize
        {
            get { return 1; }
        }


        /// <summary>
        /// Computes the specified region of the input byte array and copies the resulting 
        /// transform to the specified region of the output byte array.
        /// </summary>
        /// <param name="inputBuffer">The input for which to compute the transform.</param>
        /// <param name="inputOffset">The offset into the input byte array from which to begin using data.</param>
        /// <param name="inputCount">The number of bytes in the input byte array to use as data.</param>
        /// <param name="outputBuffer">The output to which to write the transform.</param>
        /// <param name="outputOffset">The offset into the output byte array from which to begin writing data.</param>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            Process(inputBuffer, inputOffset, inputCount);
            Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
            return inputCount;
        }

        /// <summary>
        /// Finishes the hash calculation.
        /// </summary>
        public byte[] TransformFinalBlock()
        {
            Finish();
            return new byte[0];
        }
        #endregion

        /// <summary>
        /// The calculated hash.
        /// </summary>
        private byte[] m_Hash;

        /// <summary>
        /// Indicates <c>true</c> if the hash calculation is finished.
        /// </summary>
        private bool m_Finished;
    }
}
