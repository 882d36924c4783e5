using System;
using System.Collections.Generic;
using System.Text;
using Ralranor.Infrastructure;

namespace Ralranor.Licensing
{
	/// <summary>
	/// Non-negative whole number of any size, read from and written as digits of radix 2 to 36,
	/// e.g. a certificate serial number given in hexadecimal and compared in decimal.
	/// </summary>
	public class BigInteger
	{
		private const string Digits = "0123456789abcdefghijklmnopqrstuvwxyz";

		/// <summary>
		/// 32-bit words, lowest first, without leading zero words; zero has none.
		/// </summary>
		private readonly List<uint> _Words = new List<uint>();

		public BigInteger(string value, int radix)
		{
			Ensure.ArgumentNotNullOrEmptyString(value, "value");
			CheckRadix(radix);

			foreach (var c in value)
			{
				var digit = Digits.IndexOf(char.ToLowerInvariant(c));
				if (digit < 0 || digit >= radix)
					throw new FormatException(string.Format("<{0}> ist keine Ziffer zur Basis {1}!", c, radix));
				MultiplyAdd((uint)radix, (uint)digit);
			}
		}

		public string ToString(int radix)
		{
			CheckRadix(radix);

			var words = new List<uint>(_Words);
			var result = new StringBuilder();
			do
			{
				// Divides the number by the radix, from the highest word down; the remainder is
				// the next digit from the right.
				ulong remainder = 0;
				for (var i = words.Count - 1; i >= 0; i--)
				{
					var current = (remainder << 32) | words[i];
					words[i] = (uint)(current / (uint)radix);
					remainder = current % (uint)radix;
				}
				result.Insert(0, Digits[(int)remainder]);
				while (words.Count > 0 && words[words.Count - 1] == 0)
					words.RemoveAt(words.Count - 1);
			} while (words.Count > 0);

			return result.ToString();
		}

		private void MultiplyAdd(uint factor, uint addend)
		{
			ulong carry = addend;
			for (var i = 0; i < _Words.Count; i++)
			{
				var current = (ulong)_Words[i] * factor + carry;
				_Words[i] = (uint)current;
				carry = current >> 32;
			}
			if (carry != 0)
				_Words.Add((uint)carry);
		}

		private static void CheckRadix(int radix)
		{
			if (radix < 2 || radix > Digits.Length)
				throw new ArgumentOutOfRangeException("radix", radix, "Die Basis muss zwischen 2 und 36 liegen!");
		}
	}
}
