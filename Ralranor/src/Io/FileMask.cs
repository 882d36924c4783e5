/*
 * Turns a wildcard mask into an anchored, case-insensitive regular expression and tests names
 * against it. In plain mode the mask may not contain path separators or a colon, * matches any run
 * of characters and ? matches one. With directories allowed, / becomes \, * and ? stop at a
 * backslash, and \**\ matches any number of whole directories. A trailing .* also accepts names
 * with no extension.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Ralranor.Infrastructure;
using Ralranor.Native;

namespace Ralranor.Io
{
	public sealed class FileMask
	{
		private Regex m_Regex;
		private bool m_DirectoriesAllowed;

		private FileMask(Regex regex, bool directoriesAllowed)
		{
			m_Regex = regex;
			m_DirectoriesAllowed = directoriesAllowed;
		}

		public static FileMask Create(string mask)
		{
			return Create(mask, false);
		}

		/// <summary>
		/// Throwing form: a mask that the bool overload rejects becomes an ArgumentException.
		/// </summary>
		public static FileMask Create(string mask, bool directoriesAllowed)
		{
			Ensure.ArgumentNotNullOrEmptyString(mask, "mask");

			FileMask fileMask;
			if (Create(mask, directoriesAllowed, out fileMask) == false)
				throw new ArgumentException("Ungültige Dateimaske");

			return fileMask;
		}

		public static IEnumerable<FileMask> Create(IList<string> masks)
		{
			return Create(masks, false);
		}

		/// <summary>
		/// Every mask must convert; the first invalid one throws and no list is returned.
		/// </summary>
		public static IEnumerable<FileMask> Create(IEnumerable<string> masks, bool directoriesAllowed)
		{
			Ensure.ArgumentNotNull(masks, "masks");
			Ensure.ArgumentValueIsPositive(new List<string>(masks).Count, "masks");

			List<FileMask> fileMasks = new List<FileMask>();
			foreach (string mask in masks)
				fileMasks.Add(Create(mask, directoriesAllowed));

			return fileMasks;
		}

		public static bool Create(string mask, out FileMask fileMask)
		{
			return Create(mask, false, out fileMask);
		}

		/// <summary>
		/// Builds the pattern in stages, each guarded by success, and fileMask stays null when any
		/// stage fails. Plain-mode trace for a.*: escaping gives a\.*, * becomes .*, anchoring
		/// gives ^a\..*$, and the trailing \..*$ is then rewritten to ^a($|\..*$), which matches
		/// both a and a.b.
		/// </summary>
		public static bool Create(string mask, bool directoriesAllowed, out FileMask fileMask)
		{
			// bool für Verarbeitungsstatus
			bool success = true;

			// bedingte Paramterterprüfung
			if (mask == null) throw new ArgumentNullException("mask", "Ungültige Maske");
			if (mask.Equals(string.Empty)) throw new ArgumentException("Ungültige Maske", "mask");

			// vorinitialisieren
			fileMask = null;

			// Ergänzung der Extrazeichen für die Regulären Ausdrücke
			if (directoriesAllowed)
			{
				success = success && (mask.IndexOfAny(new char[] { '"', '<', '>', '|' }) < 0);
				if (success) mask = mask.Replace('/', '\\');
			}
			else
				success = success && (mask.IndexOfAny(new char[] { '"', '<', '>', '|', '\\', '/', ':' }) < 0);
			if (success)
			{
				StringBuilder result = new StringBuilder();

				for (int index = 0; (success && (index < mask.Length)); index++)
				{
					char maskChar = mask[index];

					switch (maskChar)
					{
						// Regex metacharacters are escaped so they match themselves.
						case '#':
						case '$':
						case '(':
						case ')':
						case '+':
						case '.':
						case '@':
						case '[':
						case ']':
						case '^':
						case '{':
						case '}':
						case '~':
							{
								result.Append('\\');
								result.Append(mask[index]);
								break;
							}
						// * passes through unchanged here and is rewritten after the ** checks.
						case '%':
						case '&':
						case '\'':
						case '*':
						case '|':
							{
								result.Append(mask[index]);
								break;
							}
						case '\\':
							{
								success &= directoriesAllowed;
								if (!success) break;
								result.Append(@"\\");
								break;
							}
						case '?':
							{
								if (directoriesAllowed) result.Append(@"[^\\]{1}");
								else result.Append(@".{1}");
								break;
							}
						default:
							{
								result.Append(mask[index]);
								break;
							}
					}
				}

				// Übernahme des Ergebnisses, falls es brauchbar ist
				if (success)
					mask = result.ToString();
			}
			// \**\ becomes an optional run of directory names, each ending in a backslash, so
			// src\**\*.cs matches both src\x.cs and src\a\b\x.cs.
			if (success)
			{
				if (directoriesAllowed)
					mask = mask.Replace(@"\\**\\", @"\\([^\\]+\\){0,}");
			}
			// Vorsättliche Wiederverwendung von "**"!
			success = success && (mask.IndexOf("**") < 0);
			// Any ** still present here was not a whole directory segment and has already made the
			// mask invalid.
			if (success)
			{
				if (directoriesAllowed)
					mask = mask.Replace("*", @"[^\\]*");
				else
					mask = mask.Replace("*", @".*");
			}
			if (success)
			{
				// Übereinstimmung am absoluten Anfang und nach absolutem Ende erzwingen
				mask = "^" + mask.ToString() + "$";
			}
			if (success)
			{
				if (directoriesAllowed)
				{
					// 9 and 5 are the lengths of the trailing \.[^\\]*$ and \..*$ that get
					// replaced.
					if (mask.EndsWith(@"\.[^\\]*$"))
						mask = mask.Substring(0, mask.Length - 9) + @"($|\.[^\\]*$)";
				}
				else
				{
					if (mask.EndsWith(@"\..*$"))
						mask = mask.Substring(0, mask.Length - 5) + @"($|\..*$)";
				}
			}
			if (success)
			{
				// A pattern that the Regex constructor rejects makes the method return false
				// instead of throwing.
				try { fileMask = new FileMask(new Regex(mask, RegexOptions.IgnoreCase), directoriesAllowed); }
				catch { success = false; }
			}

			// Rückgabe des Verarbeitungsstatus
			return success;
		}

		/// <summary>
		/// In directory mode, / is turned into \ before matching, the same step the mask itself
		/// went through.
		/// </summary>
		public bool IsMatch(string filename)
		{
			// bedingte Paramterterprüfung
			if (filename == null) throw new ArgumentNullException("filename", "Ungültiger Name");
			if (filename.Equals(string.Empty)) throw new ArgumentException("Ungültiger Name", "filename");

			// relaxte Ausführung
			if (m_DirectoriesAllowed)
				return m_Regex.IsMatch(filename.Replace('/', '\\'));

			return m_Regex.IsMatch(filename);
		}
	}
}
