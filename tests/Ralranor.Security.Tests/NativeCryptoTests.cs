/*
 * Checks the RSA, DES, CMS, DIN 66291 and ISO 9796-2 routines of the native crypto wrappers
 * against one fixed RSA test key that TestKey holds as hex, PKCS#8 and certificate. In the RSA
 * test the encryption runs through .NET and the decryption through the native library. Several
 * tests also feed a copy with one flipped bit and expect it to be refused.
 */
using System;
using System.Linq;
using System.Text;
using Ralranor.Security.Cryptography;
using Ralranor.Security.Cryptography.OpenSSL;
using RSACryptoServiceProvider = System.Security.Cryptography.RSACryptoServiceProvider;
using RSAParameters = System.Security.Cryptography.RSAParameters;
using Xunit;

namespace Ralranor.Security.Tests
{
    /// <summary>
    /// Through the native library RalranorCrypto (libRalranorCrypto.so, mapped in Ralranor.dll.config).
    /// </summary>
    public class NativeCryptoTests
    {
        private static readonly byte[] Modulus = Hex(TestKey.ModulusHex);
        private static readonly byte[] PrivateExponent = Hex(TestKey.PrivateExponentHex);
        /// <summary>
        /// 65537, the usual RSA public exponent.
        /// </summary>
        private static readonly byte[] PublicExponent = { 0x01, 0x00, 0x01 };
        private static readonly byte[] Data = Encoding.ASCII.GetBytes("Fahrstrasse 7 gestellt");

        private static byte[] Hex(string hex)
        {
            // Two hex digits make one byte; integer division drops a trailing odd digit.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
        }

        private static byte[] Altered(byte[] data, int index)
        {
            // The change goes into a clone, so the shared static arrays stay intact for the other
            // tests.
            byte[] copy = (byte[])data.Clone();
            copy[index] ^= 0x01;
            return copy;
        }

        [Fact]
        public void RsaDecryptsWithThePkcs8Key()
        {
            byte[] encrypted;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(new RSAParameters { Modulus = Modulus, Exponent = PublicExponent });
                // false selects PKCS#1 v1.5 padding instead of OAEP.
                encrypted = rsa.Encrypt(Data, false);
            }

            // Init and Deinit pair up, and Deinit runs in finally even when an assertion fails.
            Assert.True(RSA.Init());
            try
            {
                byte[] decrypted;
                Assert.True(RSA.Decrypt(Convert.FromBase64String(TestKey.Pkcs8Base64), encrypted, out decrypted));
                Assert.Equal(Data, decrypted);
                // A flipped ciphertext bit must make decryption report failure.
                Assert.False(RSA.Decrypt(Convert.FromBase64String(TestKey.Pkcs8Base64), Altered(encrypted, 5), out decrypted));
            }
            finally
            {
                RSA.Deinit();
            }
        }

        [Fact]
        public void DesCbcGivesTheKnownCipherAndRoundTrips()
        {
            byte[] key = Hex("0123456789ABCDEF");
            byte[] iv = Hex("1234567890ABCDEF");
            byte[] plain = Encoding.ASCII.GetBytes("Now is the time for all ");

            byte[] cipher = DES.EncryptCBC(key, iv, plain, true, false);
            // The 24 bytes of text are three DES blocks, and the 24-byte cipher shows that no
            // padding block was added.
            Assert.Equal(Hex("E5C7CDDE872BF27C43E934008C389C0F683788499A7C05F6"), cipher);
            Assert.Equal(plain, DES.DecryptCBC(key, iv, cipher, true, false));
            // The CBC checksum equals the last cipher block, the final eight bytes of the cipher
            // above.
            Assert.Equal(Hex("683788499A7C05F6"), DES.CreateCBCCheckSum(key, iv, plain, true));

            // a weak key is refused when the key is checked
            Assert.Throws<CryptoException>(() => DES.EncryptCBC(Hex("0101010101010101"), iv, plain, true, false));
        }

        [Fact]
        public void CmsRoundTrip()
        {
            byte[] cert = Encoding.ASCII.GetBytes(TestKey.CertificatePem);
            byte[] key = Convert.FromBase64String(TestKey.Pkcs8Base64);
            var cms = new CMS();

            // The default output is DER; the S/MIME form, used below, starts with a MIME-Version
            // header.
            byte[] der = cms.Encrypt(Data, cert);
            Assert.Equal(Data, cms.Decrypt(der, cert, key));

            byte[] smime = cms.Encrypt(Data, cert, CMSFormat.SMIME);
            Assert.StartsWith("MIME-Version", Encoding.ASCII.GetString(smime));
            Assert.Equal(Data, cms.Decrypt(smime, cert, key));
        }

        [Fact]
        public void Din66291SignatureVerifiesAndAnAlteredByteDoesNot()
        {
            byte[] signature = Din66291.Sign(Data, PrivateExponent, Modulus);

            Assert.True(Din66291.Verify(signature, Data, PublicExponent, Modulus));
            Assert.False(Din66291.Verify(signature, Altered(Data, 3), PublicExponent, Modulus));
            // A change to either the data or the signature must make verification fail.
            Assert.False(Din66291.Verify(Altered(signature, 100), Data, PublicExponent, Modulus));

            // the format is ISO 9796-2 scheme 1: the random part is recovered with the data as remainder
            byte[] recovered;
            Assert.True(Iso97962.Verify(signature, Data, PublicExponent, Modulus, out recovered));
            Assert.Equal(Modulus.Length - 22, recovered.Length);
        }

        [Fact]
        public void Iso97962Emsr3SignatureVerifiesAndAnAlteredByteDoesNot()
        {
            byte[] signature = Iso97962.SignEMSR3(Data, PrivateExponent, Modulus);

            byte[] recovered;
            // The return value goes unchecked; a bad signature shows as a CryptoException, and a
            // good one yields the whole message.
            Iso97962.VerifyEMSR3Encoded(signature, PublicExponent, Modulus, out recovered);
            Assert.Equal(Data, recovered);
            Assert.Throws<CryptoException>(() => Iso97962.VerifyEMSR3Encoded(Altered(signature, 60), PublicExponent, Modulus, out recovered));
        }

        [Fact]
        public void Iso97962EncryptionOfAShortMessageGivesAFullBlockThatThePrivateKeyTurnsBack()
        {
            byte[] encrypted = Iso97962.Encrypt(Data, PublicExponent, Modulus);
            Assert.Equal(Modulus.Length, encrypted.Length);

            // Raising the block to the private exponent undoes the public one; the message comes
            // back right-aligned, so only the last Data.Length bytes are compared.
            byte[] decrypted = Iso97962.Encrypt(encrypted, PrivateExponent, Modulus);
            Assert.Equal(Data, decrypted.Skip(Modulus.Length - Data.Length).ToArray());
        }
    }
}
