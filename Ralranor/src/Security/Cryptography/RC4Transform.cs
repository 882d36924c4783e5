using System;
using System.Text;
namespace Ralranor.Security.Cryptography
{
    public sealed class RC4Transform : ICryptoTransformResettable
    {
        /// <summary>
        ///   Encapsulates the RC4 state
        /// </summary>
        private struct State: ICloneable
        {
            public byte[] state;
            public byte x;
            public byte y;
            public object Clone()
            {
                State tmp = new State();
                tmp.x = x;
                tmp.y = y;
                tmp.state = (byte[]) state.Clone();
                return tmp;
            }
        }
        /// <summary>
        ///   Holds the current RC4 state
        /// </summary>
        private State m_State = new State();
        /// <summary>
        ///   Holds the saved RC4 state which can be restored later
        /// </summary>
        private State m_SavedState;
        /// <summary>
        ///   Holds the encoding used for string keys
        /// </summary>
        private static Encoding m_KeyEncoder;
        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name="key">Initial key for RC4</param>
        private RC4Transform(byte[] key)
        {
            try
            {
                this.SetupKey(key);
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.ctor", e);
            }
        }
        /// <summary>
        ///   Specifies the text encoding used for string keys
        /// </summary>
        public static System.Text.Encoding KeyEncoder
        {
            get
            {
                if (m_KeyEncoder == null)
                {
                    m_KeyEncoder = System.Text.Encoding.GetEncoding("windows-1252");
                }
                return m_KeyEncoder;
            }
            set
            {
                m_KeyEncoder = value;
            }
        }
        /// <summary>
        ///   Create an encryptor using a string key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Encryptor</returns>
        public static RC4Transform CreateEncryptor(string key)
        {
            try
            {
                if (key == null || key.Length == 0)
                {
                    throw new CryptoException("Ungültiger Schlüssel", "RC4Transform.CreateEncryptor");
                }
                return new RC4Transform(KeyEncoder.GetBytes(key));
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.CreateEncryptor", e);
            }
        }
        /// <summary>
        ///   Create an encryptor using a key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Encryptor</returns>
        public static RC4Transform CreateEncryptor(byte[] key)
        {
            try
            {
                return new RC4Transform(key);
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.CreateEncryptor", e);
            }
        }
        /// <summary>
        ///   Create a decryptor using a string key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Decryptor</returns>
        public static RC4Transform CreateDecryptor(string key)
        {
            try
            {
                if (key == null || key.Length == 0)
                {
                    throw new CryptoException("Ungültiger Schlüssel", "RC4Transform.CreateDecryptor");
                }
                return new RC4Transform(KeyEncoder.GetBytes(key));
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.CreateDecryptor", e);
            }
        }
        /// <summary>
        ///   Create a decryptor using a key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Decryptor</returns>
        public static RC4Transform CreateDecryptor(byte[] key)
        {
            try
            {
                return new RC4Transform(key);
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.CreateDecryptor", e);
            }
        }
        /// <summary>
        ///   Initiates the cryptographic context
        /// </summary>
        /// <param name="key">Cryptographic key</param>
        private void SetupKey(byte[] key)
        {
            int i;
            int keyIndex;
            int stateIndex;
            byte tmp;
            try
            {
                if (key == null || key.Length == 0)
                {
                    throw new CryptoException("Ungültiger Schlüssel", "RC4Transform.SetupKey");
                }
                m_State.state = new byte[256];
                for (i = 0; i < 256; i++)
                {
                    m_State.state[i] = (byte) i;
                }
                m_State.x = m_State.y = 0;
                keyIndex = 0;
                stateIndex = 0;
                for (i = 0; i < 256; i++)
                {
                    stateIndex = (key[keyIndex] + m_State.state[i] + stateIndex) % 256;
                    tmp = m_State.state[i];
                    m_State.state[i] = m_State.state[stateIndex];
                    m_State.state[stateIndex] = tmp;
                    keyIndex = (keyIndex + 1) % key.Length;
                }
                m_SavedState = (State) this.m_State.Clone();
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.SetupKey", e);
            }
        }
        /// <summary>
        ///   Gets the input block size
        /// </summary>
        public int InputBlockSize
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        ///   Gets the output block size
        /// </summary>
        public int OutputBlockSize
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        ///   Encrypts/decrypts a data block
        /// </summary>
        /// <param name="inputBuffer">Source byte array</param>
        /// <param name="inputOffset">Start index of the block in the source array</param>
        /// <param name="inputCount">Byte count of the block</param>
        /// <param name="outputBuffer">Target byte array</param>
        /// <param name="outputOffset">Start index of the block int the target array</param>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int i;
            byte t;
            try
            {
                byte x = m_State.x;
                byte y = m_State.y;
                for (i = 0; i < inputCount; i++)
                {
                    x = (byte) ((x + 1) % 256);
                    y = (byte) ((m_State.state[x] + y) % 256);
                    t = m_State.state[x];
                    m_State.state[x] = m_State.state[y];
                    m_State.state[y] = t;
                    t = (byte) ((m_State.state[x] + m_State.state[y]) % 256);
                    outputBuffer[outputOffset + i] = (byte) (inputBuffer[inputOffset + i] ^ m_State.state[t]);
                }
                m_State.x = x;
                m_State.y = y;
                return inputCount;
            }
            catch (CryptoException ce)
            {
                throw ce;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", "RC4Transform.TransformBlock", e);
            }
        }
        /// <summary>
        ///   Does nothing (the CryptoStream does all the work)
        /// </summary>
        public byte[] TransformFinalBlock()
        {
            // Nothing to do - the CryptoStream does the
            // job for us.
            return new byte[0];
        }
        /// <summary>
        ///   Resets the cryptographic state to the saved checkpoint
        /// </summary>
        public void Reset()
        {
            // Restore the state from the saved checkpoint
            m_State = (State) m_SavedState.Clone();
        }
    }
}
