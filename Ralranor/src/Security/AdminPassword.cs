/*
 * Builds and checks time-limited administrator passwords. Create packs a start time and a duration
 * into a 32-bit value and scrambles its four bytes over a randomly chosen number of rounds. It
 * writes the result as one uppercase letter, which gives the extra rounds, followed by the decimal
 * number. Parse undoes the rounds in reverse order and unpacks the start and end times. The
 * Validate overloads accept a password only if Parse succeeds and the given or current local time
 * lies between both points, ends included.
 */
using System;
using Ralranor;
using Ralranor.Security;

namespace Ralranor.Security {
	public sealed class AdminPassword {
		/// <summary>
		/// Erzeugt ein AdminisatorPasswort und legt die Gültigkeitsperiode fest.
		/// </summary>
		/// <param name="validityDate">Zeitpunkt an dem das Passwort gültig wird</param>
		/// <param name="expirationDate">Zeitpunkt an dem das Passwort abläuft</param>
		/// <returns>Grossbuchstabe + Zahlencode</returns>
		public static string Create(DateTime validityDate, DateTime expirationDate) {
			// An equal start and end is allowed and gives a zero period.
			if (validityDate > expirationDate) {
				throw new SecurityException("Gültigkeitsbeginn grösser als Verfallszeitpunkt", "AdminPassword.Create");
			}
			// The packed year field holds only the offset from 2000, so earlier years cannot be
			// stored.
			if (validityDate.Year < 2000) {
				throw new SecurityException("Gültigkeitsbeginn liegt vor Jahr 2000", "AdminPassword.Create");
			}
			
			// The other overload enforces the upper bound of 255 steps of five minutes, which is
			// 21 h 15 min.
			return Create(validityDate, expirationDate - validityDate);
		}

		/// <summary>
		/// Erzeugt ein AdminisatorPasswort und legt die Gültigkeitsperiode fest.
		/// </summary>
		/// <param name="validityDate">Zeitpunkt an dem das Passwort gültig wird</param>
		/// <param name="validityPeriod">Gültigkeitsperiode des Passwortes (max. 255 * 5 Minuten)</param>
		/// <returns>Grossbuchstabe + Zahlencode</returns>
		public static string Create(DateTime validityDate, TimeSpan validityPeriod) {
			// Example: 1275 minutes gives 255 and passes, while 1276 gives 255.2 and is refused.
			if (validityPeriod.TotalMinutes / 5.0 > 255) {
				throw new SecurityException("Gültigkeitsdauer maximal 255 * 5 Minuten", "AdminPassword.Create");
			}

			//KennDaten -> 4Jahr 4Monat 5Tag 5Stunde 6Minute 8Gültigkeit[5 Minuten] -> total 32 Bit

			uint data = 0;
			// Example: start 2012-03-15 08:30 with 60 minutes packs as 0xC + 0x30 + 0xF00 +
			// 0x10000 + 0x780000 + 0x0C000000 = 0x0C790F3C.
			data |= (uint)((validityDate.Year - 2000) & 0x0F);
			data |= (uint)((validityDate.Month & 0x0F) << 4);
			data |= (uint)((validityDate.Day & 0x1F) << 8);
			data |= (uint)((validityDate.Hour & 0x1F) << 13);
			data |= (uint)((validityDate.Minute & 0x3F) << 18);
			// The cast happens before the integer division, so 62 minutes packs as 12 steps, the
			// same as 60.
			data |= (uint)(((uint)validityPeriod.TotalMinutes / 5) & 0xFF) << 24;

			//Passworterzeugung
			Random rand = new Random();
			// l0 ranges over 0..25, so the loop runs 33 to 58 rounds and the leading letter is 'A'
			// to 'Z'.
			uint l0 = (uint)rand.Next(0, 26);
			byte[] dataarray = BitConverter.GetBytes(data);
			for (int i = 0; i <= 32 + l0; i++) {
				// Each XOR step changes one byte from the other three, which stay unchanged while
				// it runs, so Parse can undo it by repeating the step in reverse order.
				dataarray[3] ^= (byte)(dataarray[0] ^ (dataarray[1] | dataarray[2]));
				dataarray[2] ^= (byte)(dataarray[3] ^ dataarray[0] & dataarray[1]);
				dataarray[1] ^= (byte)(dataarray[2] ^ (dataarray[3] | dataarray[0]));
				dataarray[0] ^= (byte)(dataarray[1] ^ dataarray[2] & dataarray[3]);

				byte b;
				// The three swaps together rotate the array left by one, so [a,b,c,d] becomes
				// [b,c,d,a].
				b = dataarray[0];
				dataarray[0] = dataarray[2];
				dataarray[2] = b;

				b = dataarray[0];
				dataarray[0] = dataarray[1];
				dataarray[1] = b;

				b = dataarray[2];
				dataarray[2] = dataarray[3];
				dataarray[3] = b;

				// In the default unchecked context the byte wraps from 255 to 0; Parse decrements
				// the same index.
				dataarray[(i + 1) & 3]++;
				// (i & 3) ^ 3 pairs index 0 with 3 and 1 with 2, so a byte is never XORed with
				// itself.
				dataarray[i & 3] ^= dataarray[(i & 3) ^ 3];
			}

			data = BitConverter.ToUInt32(dataarray, 0);

			// Example: l0 = 2 with a scrambled value of 123456 gives "C123456".
			return BitConverter.ToChar(new byte[]{(byte)(l0+65), 0},0).ToString() + data.ToString();
		}

		public static bool Validate(string  password) {
			return Validate(password, DateTime.Now);
		}

		public static bool Validate(string  password, DateTime date) {
			if (password == null) {
				throw new ArgumentNullException("password", "Ungültiges Passwort");
			}

			DateTime validityDate, expirationDate;
			// The date bounds are checked only after Parse succeeds, and both bounds are
			// inclusive.
			return((Parse(password, out validityDate, out expirationDate)) && (date >= validityDate) && (date <= expirationDate));
		}

		public static bool Validate(string password, out DateTime validityDate, out DateTime expirationDate) {
			if (password == null) {
				throw new ArgumentNullException("password", "Ungültiges Passwort");
			}

			// The out dates are filled even when the time check fails; if Parse fails, both stay
			// DateTime.MinValue.
			return ((Parse(password, out validityDate, out expirationDate)) && (DateTime.Now >= validityDate) && (DateTime.Now <= expirationDate));
		}

		/// <summary>
		/// Reports malformed input by returning false, and each step runs only while result is
		/// still true.
		/// </summary>
		private static bool Parse(string password, out DateTime validityDate, out DateTime expirationDate) {
			validityDate = DateTime.MinValue;
			expirationDate = DateTime.MinValue;

			bool result = true;

			// At least the letter and one digit are needed.
			result = result && !(password.Length < 2);
			result = result && char.IsUpper(password[0]);

			uint l0 = 0;
			if (result) {
				byte[] tmparray = BitConverter.GetBytes(password[0]);
				// The character's low byte minus 'A' restores l0, the count of extra rounds.
				l0 = (uint)(tmparray[0] - 65);
			}

			uint data = 0;

			if (result) {
				try {
					// Non-numeric text, or a value above uint.MaxValue, throws here and counts as
					// an invalid password.
					data = uint.Parse(password.Substring(1));
				} catch {
					result = false;
				}
			}

			if (result) {
				byte[] array = BitConverter.GetBytes(data);
				// Rounds run from i = 32 + l0 down to 0, so each index sees the same i as in
				// Create.
				for (int i = 32 + (int)l0; i >= 0; i--) {
					// This repeats Create's last step of the round, and an XOR undoes itself.
					array[i & 3] ^= array[(i & 3) ^ 3];
					array[(i + 1) & 3]--;
					byte b;

					b = array[2];
					array[2] = array[3];
					array[3] = b;
					//Ausgangslage 0 |1 |2 |3
					//				0 |1 |3 |2

					b = array[0];
					array[0] = array[1];
					array[1] = b;
					//Ausgangslage 0 |1 |2 |3
					//				1 |0 |3 |2

					b = array[0];
					array[0] = array[2];
					array[2] = b;
					//Ausgangslage 0 |1 |2 |3
					//				3 |0 |1 |2

					array[0] ^= (byte)(array[1] ^ array[2] & array[3]);
					array[1] ^= (byte)(array[2] ^ (array[3] | array[0]));
					array[2] ^= (byte)(array[3] ^ array[0] & array[1]);
					array[3] ^= (byte)(array[0] ^ (array[1] | array[2]));
				}

				data = BitConverter.ToUInt32(array, 0);
			}

			if (result) {
				// Month 0 or 13–15, a day past the month's end, hour 24–31 or minute 60–63 make
				// the constructor throw, and the password is then invalid.
				int Year = (int)(((data >> 0) & 0x0F) + 2000);
				int Month = (int)((data >> 4) & 0x0F);
				int Day = (int)((data >> 8) & 0x1F);
				int Hour = (int)((data >> 13) & 0x1F);
				int Minute = (int)((data >> 18) & 0x3F);
				try {
					validityDate = new DateTime(Year, Month, Day, Hour, Minute, 0);
				} catch {
					result = false;
				}
			}

			if (result) {
				// Example: a stored 12 gives an end 60 minutes after the start.
				int ValidityPeriod = (int)((data >> 24 & 0xFF) * 5);
				expirationDate = validityDate + TimeSpan.FromMinutes(ValidityPeriod);
			}

			return result;
		}
	}
}
