/*
 * Tests that the hash algorithms return known digests and that the transforms chained in
 * CryptoHelper round-trip. Hashes are computed both directly with ComputeHash and by streaming
 * data through a CryptoStream, where the digest is finished when the stream is closed. Base64 is
 * tested as a streaming transform in both directions, and malformed input must raise
 * CryptoException.
 */
using System;
using System.IO;
using System.Text;
using Ralranor.Security.Cryptography;
using Xunit;

namespace Ralranor.Security.Tests
{
    public class HashAndTransformTests
    {
        [Fact]
        public void HashesGiveTheKnownDigests()
        {
            // The same SHA-256 instance is used for both inputs. HashText always shows the last
            // computation, so the instance has to start from scratch on every ComputeHash.
            var sha = new SHA256Algorithm();
            sha.ComputeHash(Encoding.ASCII.GetBytes("abc"));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", sha.HashText);
            // 56 bytes: the length no longer fits into the first block, the padding takes a second one
            sha.ComputeHash(Encoding.ASCII.GetBytes("abcdbcdecdefdefgefghfghighijhijkijkljklmklmnlmnomnopnopq"));
            Assert.Equal("248d6a61d20638b8e5c026930c3e6039a33ce45964ff2167f6ecedd419db06c1", sha.HashText);

            // MD5 through a CryptoStream, as ArrayEx.GetHashCode computes it
            var md5 = new MD5Algorithm();
            // The output goes to Stream.Null because only the digest matters. The MD5 object
            // hashes everything that passes through it.
            var cs = new CryptoStream(Stream.Null, md5, CryptoStreamMode.Write);
            byte[] fox = Encoding.ASCII.GetBytes("The quick brown fox jumps over the lazy dog");
            // The data is written in two parts (10 bytes, then the rest) to check that the digest
            // does not depend on how the data is split up.
            cs.Write(fox, 0, 10);
            cs.Write(fox, 10, fox.Length - 10);
            // Close runs the final block. Only after that does HashText hold the digest.
            cs.Close();
            Assert.Equal("9e107d9d372bb6826bd81d3542a419d6", md5.HashText);

            HashAlgorithm adler = new Adler32AlgorithmFactory().Create();
            // Adler-32 gives its 32-bit value as four bytes, most significant byte first.
            Assert.Equal(new byte[] { 0x11, 0xE6, 0x03, 0x98 }, adler.ComputeHash(Encoding.ASCII.GetBytes("Wikipedia")));
        }

        [Fact]
        public void Rc4AndBase64RoundTripThroughCryptoHelper()
        {
            // as ObjectIo chains them: RC4 then Base64, and back
            var encrypt = new CryptoHelper();
            // Encryption runs RC4 first and then Base64. Decryption has to run the same steps in
            // reverse order, Base64 first and then RC4, as in the decrypt chain below.
            encrypt.EncryptTransformer = new ICryptoTransform[] { RC4Transform.CreateEncryptor("Key"), Base64Transform.CreateEncryptor() };
            var decrypt = new CryptoHelper();
            decrypt.DecryptTransformer = new ICryptoTransform[] { Base64Transform.CreateDecryptor(), RC4Transform.CreateDecryptor("Key") };

            // RC4("Key", "Plaintext") = BB F3 16 E8 D9 40 AF 0A D3
            Assert.Equal("u/MW6NlArwrT", encrypt.EncryptString("Plaintext"));
            // each string is encrypted on its own
            Assert.Equal("u/MW6NlArwrT", encrypt.EncryptString("Plaintext"));
            Assert.Equal("Plaintext", decrypt.DecryptString("u/MW6NlArwrT"));
            // Non-ASCII characters must survive the text encoding that the helper uses around the
            // byte transforms.
            Assert.Equal("Grüße", decrypt.DecryptString(encrypt.EncryptString("Grüße")));
        }

        [Fact]
        public void Base64TransformStreamsBothWays()
        {
            byte[] data = { 1, 2, 3, 4, 5, 6, 7 };
            var encoded = new MemoryStream();
            // The two writes of 2 and 5 bytes do not line up with Base64's 3-byte groups. The
            // transform has to carry leftover bytes from one write to the next.
            var writer = new CryptoStream(encoded, Base64Transform.CreateEncryptor(), CryptoStreamMode.Write);
            writer.Write(data, 0, 2);
            writer.Write(data, 2, 5);
            writer.Close();
            // Seven bytes make two full groups plus one byte. The Close call writes that last byte
            // as "Bw==" with padding.
            Assert.Equal("AQIDBAUGBw==", Encoding.ASCII.GetString(encoded.ToArray()));

            // The CR LF inside the text is skipped while decoding.
            var reader = new CryptoStream(new MemoryStream(Encoding.ASCII.GetBytes("AQID\r\nBAUGBw==")), Base64Transform.CreateDecryptor(), CryptoStreamMode.Read);
            var decoded = new MemoryStream();
            reader.CopyTo(decoded);
            Assert.Equal(data, decoded.ToArray());
        }

        [Fact]
        public void BrokenBase64IsRefused()
        {
            var decrypt = new CryptoHelper();
            decrypt.DecryptTransformer = new ICryptoTransform[] { Base64Transform.CreateDecryptor() };
            // "AQIDBA" has 6 characters, which is not a multiple of 4, and "AQ*D" contains a
            // character outside the Base64 alphabet. Both raise CryptoException.
            Assert.Throws<CryptoException>(() => decrypt.DecryptString("AQIDBA"));
            Assert.Throws<CryptoException>(() => decrypt.DecryptString("AQ*D"));
        }
    }
}
