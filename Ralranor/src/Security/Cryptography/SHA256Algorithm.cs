/*
 * Computes a SHA-256 digest of data supplied in pieces. OnInit must run first, because it creates
 * m_State, which Compress reads and updates. OnProcess can be called repeatedly: it gathers bytes
 * into 64-byte blocks and compresses each full block. OnFinish pads the last block, appends the
 * message bit length and returns the 32-byte digest. Compress uses the fields s and w as shared
 * work space, so two calls running at once on one instance would overwrite each other's work.
 */
using System;
using Ralranor.Security;

namespace Ralranor.Security.Cryptography {
	public sealed class SHA256Algorithm : HashAlgorithm {
		/// <summary>
		/// OnFinish divides this by 8 to size the result array.
		/// </summary>
		public override int HashSize {
			get {
				return 256;
			}
		}

		protected override void OnInit() {
			// A fresh state and zeroed counters let the same instance hash a new message after
			// OnFinish.
			m_TotalLength = 0;
			m_CurrentLength = 0;
			m_State = new uint[8];
      // Every compressed block is added onto these starting words, so changing any one of them
      // changes every digest.
      m_State[0] = 0x6A09E667;
      m_State[1] = 0xBB67AE85;
      m_State[2] = 0x3C6EF372;
      m_State[3] = 0xA54FF53A;
      m_State[4] = 0x510E527F;
      m_State[5] = 0x9B05688C;
      m_State[6] = 0x1F83D9AB;
      m_State[7] = 0x5BE0CD19;
		}

		protected override void OnProcess(byte[] data, int offset, int count) {
			try {
				while (count > 0) {
					// Fast path: when nothing is buffered and a full block remains, the block is
					// compressed straight from the caller's array. Example: 150 bytes into an
					// empty buffer compress two blocks directly, then 22 bytes are buffered.
					if (m_CurrentLength == 0 && count >= m_Buffer.Length) {
						Compress(data, offset);
						// m_TotalLength counts bits, so each 64-byte block adds 512.
						m_TotalLength += (ulong) (m_Buffer.Length * 8);
						offset += m_Buffer.Length;
						count -= m_Buffer.Length;
					} else {
						// Copies only what fits. Example: with 40 bytes buffered and 30 given, 24
						// are copied and the block is compressed, and the next pass buffers the
						// remaining 6.
						int length = Math.Min(count, m_Buffer.Length - m_CurrentLength);
						Buffer.BlockCopy(data, offset, m_Buffer, m_CurrentLength, length);
						m_CurrentLength += length;
						offset += length;
						count -= length;
						if (m_CurrentLength == m_Buffer.Length) {
							Compress(m_Buffer, 0);
							m_TotalLength += (ulong) (m_Buffer.Length * 8);
							m_CurrentLength = 0;
						}
					}
				}
			} catch (CryptoException) {
				// A CryptoException from Compress passes through unchanged, while any other
				// exception, such as one from a bad offset or count, is wrapped once.
				throw;
			} catch (Exception exception) {
				throw new CryptoException("Unerwartete Ausnahme", "SHA256Algorithm.OnProcess", exception);
			}
		}

		protected override byte[] OnFinish() {
			try {
				// Adds the still-buffered bytes; for example, a 3-byte message gives 24 bits.
				m_TotalLength += (ulong) (m_CurrentLength * 8);
				// These big-endian bytes fill the last length.Length bytes of the final block.
				byte[] length = BitConverterEx.GetBytes(m_TotalLength, BitConverterEndiness.Big);
				// The 0x80 marker always fits, because OnProcess compresses and empties a full
				// buffer, which leaves m_CurrentLength below 64.
				m_Buffer[m_CurrentLength++] = 0x80;
				// If the marker leaves too little room for the length field, this block is
				// zero-filled and compressed, and the length goes into an extra block. With an
				// eight-byte field, 55 leftover bytes fit in one block and 56 need two.
				if (m_CurrentLength > m_Buffer.Length - length.Length) {
					while (m_CurrentLength < m_Buffer.Length) m_Buffer[m_CurrentLength++] = 0;
					Compress(m_Buffer, 0);
					m_CurrentLength = 0;
				}
				while (m_CurrentLength < m_Buffer.Length - length.Length) m_Buffer[m_CurrentLength++] = 0;
				Buffer.BlockCopy(length, 0, m_Buffer, m_Buffer.Length - length.Length, length.Length);
				Compress(m_Buffer, 0);
				byte[] result = new byte[HashSize / 8];
				// The digest is the eight state words in order, each written big-endian as 4
				// bytes.
				for (int i = 0; i < 8; i++) {
					byte[] b = BitConverterEx.GetBytes(m_State[i], BitConverterEndiness.Big);
					Buffer.BlockCopy(b, 0, result, i * 4, 4);
				}
				return result;
			} catch (CryptoException) {
				throw;
			} catch (Exception exception) {
				throw new CryptoException("Unerwartete Ausnahme", "SHA256Algorithm.OnFinish", exception);
			}
		}

		/// <summary>
		/// Round constants, one per round; Compress reads K[i + 0] to K[i + 7] for i = 0, 8, …, 56.
		/// </summary>
		private static readonly uint[] K = new uint[]{
      0x428A2F98, 0x71374491, 0xB5C0FBCF, 0xE9B5DBA5, 0x3956C25B, 0x59F111F1,
      0x923F82A4, 0xAB1C5ED5, 0xD807AA98, 0x12835B01, 0x243185BE, 0x550C7DC3,
      0x72BE5D74, 0x80DEB1FE, 0x9BDC06A7, 0xC19BF174, 0xE49B69C1, 0xEFBE4786,
      0x0FC19DC6, 0x240CA1CC, 0x2DE92C6F, 0x4A7484AA, 0x5CB0A9DC, 0x76F988DA,
      0x983E5152, 0xA831C66D, 0xB00327C8, 0xBF597FC7, 0xC6E00BF3, 0xD5A79147,
      0x06CA6351, 0x14292967, 0x27B70A85, 0x2E1B2138, 0x4D2C6DFC, 0x53380D13,
      0x650A7354, 0x766A0ABB, 0x81C2C92E, 0x92722C85, 0xA2BFE8A1, 0xA81A664B,
      0xC24B8B70, 0xC76C51A3, 0xD192E819, 0xD6990624, 0xF40E3585, 0x106AA070,
      0x19A4C116, 0x1E376C08, 0x2748774C, 0x34B0BCB5, 0x391C0CB3, 0x4ED8AA4A,
      0x5B9CCA4F, 0x682E6FF3, 0x748F82EE, 0x78A5636F, 0x84C87814, 0x8CC70208,
      0x90BEFFFA, 0xA4506CEB, 0xBEF9A3F7, 0xC67178F2
    };

		/// <summary>
		/// Holds a partial block between OnProcess calls, and its length sets the block size
		/// everywhere.
		/// </summary>
		private byte[] m_Buffer = new byte[64];
		private uint[] m_State;
		private ulong m_TotalLength;
		/// <summary>
		/// Number of bytes waiting in m_Buffer, between 0 and 63 between calls.
		/// </summary>
		private int m_CurrentLength;
		/// <summary>
		/// Working copy of the state for one Compress call, reused from block to block rather than
		/// allocated each time.
		/// </summary>
		private uint[] s = new uint[8];
		/// <summary>
		/// Message schedule: 16 words are read from the block and 48 are derived.
		/// </summary>
		private uint[] w = new uint[64];

		private void Compress(byte[] buffer, int offset) {
			try {
				// Rounds work on the copy, and m_State changes only at the end, by addition.
				s[0] = m_State[0];
				s[1] = m_State[1];
				s[2] = m_State[2];
				s[3] = m_State[3];
				s[4] = m_State[4];
				s[5] = m_State[5];
				s[6] = m_State[6];
				s[7] = m_State[7];
				// Words are read big-endian from either m_Buffer or, on the fast path, the
				// caller's array at offset.
				w[0] = BitConverterEx.ToUInt32(buffer, offset + 0, BitConverterEndiness.Big);
				w[1] = BitConverterEx.ToUInt32(buffer, offset + 4, BitConverterEndiness.Big);
				w[2] = BitConverterEx.ToUInt32(buffer, offset + 8, BitConverterEndiness.Big);
				w[3] = BitConverterEx.ToUInt32(buffer, offset + 12, BitConverterEndiness.Big);
				w[4] = BitConverterEx.ToUInt32(buffer, offset + 16, BitConverterEndiness.Big);
				w[5] = BitConverterEx.ToUInt32(buffer, offset + 20, BitConverterEndiness.Big);
				w[6] = BitConverterEx.ToUInt32(buffer, offset + 24, BitConverterEndiness.Big);
				w[7] = BitConverterEx.ToUInt32(buffer, offset + 28, BitConverterEndiness.Big);
				w[8] = BitConverterEx.ToUInt32(buffer, offset + 32, BitConverterEndiness.Big);
				w[9] = BitConverterEx.ToUInt32(buffer, offset + 36, BitConverterEndiness.Big);
				w[10] = BitConverterEx.ToUInt32(buffer, offset + 40, BitConverterEndiness.Big);
				w[11] = BitConverterEx.ToUInt32(buffer, offset + 44, BitConverterEndiness.Big);
				w[12] = BitConverterEx.ToUInt32(buffer, offset + 48, BitConverterEndiness.Big);
				w[13] = BitConverterEx.ToUInt32(buffer, offset + 52, BitConverterEndiness.Big);
				w[14] = BitConverterEx.ToUInt32(buffer, offset + 56, BitConverterEndiness.Big);
				w[15] = BitConverterEx.ToUInt32(buffer, offset + 60, BitConverterEndiness.Big);
				uint e, f;
				// Each derived word combines rotated and shifted forms of four earlier words, and
				// uint addition wraps modulo 2^32.
				for (int i = 16; i < 64; i++)
          w[i] = (BitConverterEx.FastRor(w[i - 2], 17) ^ BitConverterEx.FastRor(w[i - 2], 19) ^ (w[i - 2] >> 10)) + w[i - 7] + (BitConverterEx.FastRor(w[i - 15], 7) ^ BitConverterEx.FastRor(w[i - 15], 18) ^ (w[i - 15] >> 3)) + w[i - 16];
        // Each round writes the new values into the slots that would rotate in instead of shifting
        // all eight words. The roles of s[0..7] therefore move down one index per round and return
        // to their starting places after eight rounds.
        for (int i = 0; i < 64; i += 8) {
          // e adds the 'h' word, a rotation mix of the 'e' word, the choice of s[4], s[5] and
          // s[6], K and w; f adds a rotation mix of the 'a' word to the majority of s[0], s[1] and
          // s[2].
          e = s[7] + (BitConverterEx.FastRor(s[4], 6) ^ BitConverterEx.FastRor(s[4], 11) ^ BitConverterEx.FastRor(s[4], 25)) + (s[6] ^ (s[4] & (s[5] ^ s[6]))) + K[i + 0] + w[i + 0];
          f = (BitConverterEx.FastRor(s[0], 2) ^ BitConverterEx.FastRor(s[0], 13) ^ BitConverterEx.FastRor(s[0], 22)) + ((s[0] | s[1]) & s[2] | (s[0] & s[1]));
          // Adding e makes the 'd' slot the new 'e' word, and e + f in the 'h' slot becomes the
          // new 'a' word.
          s[3] += e;
          s[7] = e + f;
          
					e = s[6] + (BitConverterEx.FastRor(s[3], 6) ^ BitConverterEx.FastRor(s[3], 11) ^ BitConverterEx.FastRor(s[3], 25)) + (s[5] ^ (s[3] & (s[4] ^ s[5]))) + K[i + 1] + w[i + 1];
          f = (BitConverterEx.FastRor(s[7], 2) ^ BitConverterEx.FastRor(s[7], 13) ^ BitConverterEx.FastRor(s[7], 22)) + ((s[7] | s[0]) & s[1] | (s[7] & s[0]));
          s[2] += e;
          s[6] = e + f;
          
					e = s[5] + (BitConverterEx.FastRor(s[2], 6) ^ BitConverterEx.FastRor(s[2], 11) ^ BitConverterEx.FastRor(s[2], 25)) + (s[4] ^ (s[2] & (s[3] ^ s[4]))) + K[i + 2] + w[i + 2];
          f = (BitConverterEx.FastRor(s[6], 2) ^ BitConverterEx.FastRor(s[6], 13) ^ BitConverterEx.FastRor(s[6], 22)) + ((s[6] | s[7]) & s[0] | (s[6] & s[7]));
          s[1] += e;
          s[5] = e + f;
          
					e = s[4] + (BitConverterEx.FastRor(s[1], 6) ^ BitConverterEx.FastRor(s[1], 11) ^ BitConverterEx.FastRor(s[1], 25)) + (s[3] ^ (s[1] & (s[2] ^ s[3]))) + K[i + 3] + w[i + 3];
          f = (BitConverterEx.FastRor(s[5], 2) ^ BitConverterEx.FastRor(s[5], 13) ^ BitConverterEx.FastRor(s[5], 22)) + ((s[5] | s[6]) & s[7] | (s[5] & s[6]));
          s[0] += e;
          s[4] = e + f;
          
					e = s[3] + (BitConverterEx.FastRor(s[0], 6) ^ BitConverterEx.FastRor(s[0], 11) ^ BitConverterEx.FastRor(s[0], 25)) + (s[2] ^ (s[0] & (s[1] ^ s[2]))) + K[i + 4] + w[i + 4];
          f = (BitConverterEx.FastRor(s[4], 2) ^ BitConverterEx.FastRor(s[4], 13) ^ BitConverterEx.FastRor(s[4], 22)) + ((s[4] | s[5]) & s[6] | (s[4] & s[5]));
          s[7] += e;
          s[3] = e + f;
          
					e = s[2] + (BitConverterEx.FastRor(s[7], 6) ^ BitConverterEx.FastRor(s[7], 11) ^ BitConverterEx.FastRor(s[7], 25)) + (s[1] ^ (s[7] & (s[0] ^ s[1]))) + K[i + 5] + w[i + 5];
          f = (BitConverterEx.FastRor(s[3], 2) ^ BitConverterEx.FastRor(s[3], 13) ^ BitConverterEx.FastRor(s[3], 22)) + ((s[3] | s[4]) & s[5] | (s[3] & s[4]));
          s[6] += e;
          s[2] = e + f;
          
					e = s[1] + (BitConverterEx.FastRor(s[6], 6) ^ BitConverterEx.FastRor(s[6], 11) ^ BitConverterEx.FastRor(s[6], 25)) + (s[0] ^ (s[6] & (s[7] ^ s[0]))) + K[i + 6] + w[i + 6];
          f = (BitConverterEx.FastRor(s[2], 2) ^ BitConverterEx.FastRor(s[2], 13) ^ BitConverterEx.FastRor(s[2], 22)) + ((s[2] | s[3]) & s[4] | (s[2] & s[3]));
          s[5] += e;
          s[1] = e + f;
          
					e = s[0] + (BitConverterEx.FastRor(s[5], 6) ^ BitConverterEx.FastRor(s[5], 11) ^ BitConverterEx.FastRor(s[5], 25)) + (s[7] ^ (s[5] & (s[6] ^ s[7]))) + K[i + 7] + w[i + 7];
          f = (BitConverterEx.FastRor(s[1], 2) ^ BitConverterEx.FastRor(s[1], 13) ^ BitConverterEx.FastRor(s[1], 22)) + ((s[1] | s[2]) & s[3] | (s[1] & s[2]));
          s[4] += e;
          s[0] = e + f;
        }
				// Adds the block result onto the state word by word, wrapping modulo 2^32.
				m_State[0] += s[0];
				m_State[1] += s[1];
				m_State[2] += s[2];
				m_State[3] += s[3];
				m_State[4] += s[4];
				m_State[5] += s[5];
				m_State[6] += s[6];
				m_State[7] += s[7];
			} catch (CryptoException) {
				throw;
			} catch (Exception exception) {
				throw new CryptoException("Unerwartete Ausnahme", "SHA256Algorithm.Compress", exception);
			}
		}
	}
}
