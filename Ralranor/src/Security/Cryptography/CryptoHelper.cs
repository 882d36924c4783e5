/*
 * Passes a string through a configured chain of transforms and returns the result as a string. The
 * chain is built as nested write-mode CryptoStreams over a MemoryStream.
 */
using System;
using System.IO;
using System.Text;

namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Encrypts and decrypts strings through a chain of transforms, the first transform of the
    /// chain working on the string's UTF-8 bytes. Resettable transforms are reset before each
    /// string, so every string is encrypted on its own and can be decrypted on its own.
    /// </summary>
    public class CryptoHelper
    {
        private ICryptoTransform[] m_EncryptTransformer;
        private ICryptoTransform[] m_DecryptTransformer;

        public ICryptoTransform[] EncryptTransformer
        {
            get { return m_EncryptTransformer; }
            set { m_EncryptTransformer = value; }
        }

        public ICryptoTransform[] DecryptTransformer
        {
            get { return m_DecryptTransformer; }
            set { m_DecryptTransformer = value; }
        }

        public string EncryptString(string text)
        {
            return TransformString(text, m_EncryptTransformer, "CryptoHelper.EncryptString");
        }

        public string DecryptString(string text)
        {
            return TransformString(text, m_DecryptTransformer, "CryptoHelper.DecryptString");
        }

        private static string TransformString(string text, ICryptoTransform[] transforms, string source)
        {
            if (text == null)
            {
                // This check runs before the try, so a null text gives an ArgumentNullException
                // and not a CryptoException.
                throw new ArgumentNullException("text");
            }
            if (transforms == null || transforms.Length == 0)
            {
                throw new CryptoException("Keine Transformation festgelegt", source);
            }

            try
            {
                MemoryStream output = new MemoryStream();
                Stream stream = output;
                // Wrapping from the last transform backwards makes transforms[0] the outermost
                // stream. Example with two transforms A and B: the bytes pass through A, then
                // through B, and then into output.
                for (int i = transforms.Length - 1; i >= 0; i--)
                {
                    ICryptoTransformResettable resettable = transforms[i] as ICryptoTransformResettable;
                    if (resettable != null)
                    {
                        resettable.Reset();
                    }
                    stream = new CryptoStream(stream, transforms[i], CryptoStreamMode.Write);
                }

                byte[] data = Encoding.UTF8.GetBytes(text);
                stream.Write(data, 0, data.Length);
                // Closing the outermost stream goes down the chain: each CryptoStream writes its
                // final block into the next stream and closes it, down to the MemoryStream, whose
                // ToArray still works after it is closed.
                stream.Close();

                // For the result to round-trip, the last transform must produce valid UTF-8, such
                // as Base64 ASCII when encrypting.
                return Encoding.UTF8.GetString(output.ToArray());
            }
            catch (CryptoException)
            {
                // A CryptoException, for example from a Base64 decoder, passes through unchanged;
                // any other exception is wrapped with the given source.
                throw;
            }
            catch (Exception e)
            {
                throw new CryptoException("Unerwartete Ausnahme", source, e);
            }
        }
    }
}
