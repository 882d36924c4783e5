using System;
using System.Collections;
using System.IO;

namespace Ralranor.Io
{		
	/// <summary>
	/// Klasse, um auf Split-Pfade arbeiten zu können.
	/// </summary>
	public sealed class PathEx
	{
		/// <summary>
		/// Teilt einen übergebenen Ordner in seine Teilordner auf.
		/// </summary>
		/// <param name="directory">Ordner, der aufgeteilt werden soll</param>
		/// <param name="parts">Die einzelnen Ordner</param>
		/// <returns>
		/// <b>true</b>, wenn der Ordner erfolgreich aufgeteilt wurde;
		/// anderenfalls <b>false</b>
		/// </returns>
		public static bool SplitDirectoryParts(string directory, out string[] parts)
		{
			if (directory == null) {
				throw new ArgumentNullException("directory", "Ungültiges Verzeichnis");
			}

			parts = null;
			bool result = true;

			// Only rooted paths are split. A relative path returns false and leaves parts null.
			result = result && Path.IsPathRooted(directory);

			ArrayList directoryParts = new ArrayList();
			if (result == true) 
			{
				// The root is always the first element. Example: "C:\a\b" gives "C:\", "a", "b".
				string rootPart = Path.GetPathRoot(directory);

				directoryParts.Add(rootPart);

				if (directory.StartsWith(rootPart) == true) 
				{
					directory = directory.Substring(rootPart.Length);
				}

				// A trailing separator makes GetDirectoryName keep the last folder name instead of
				// treating it as a file name.
				if (directory.EndsWith(Path.DirectorySeparatorChar.ToString()) == false && directory.EndsWith(Path.AltDirectorySeparatorChar.ToString()) == false) {
					directory += Path.DirectorySeparatorChar;
				}

				// Im zu bearbeitenden Teil des Ordners befindet sich ein Backslash am Ende, daher 
				// wird in diesem Schritt nur der Ordner ermittelt ohne Dateiangabe
				string remainder = Path.GetDirectoryName(directory);

				if (remainder != null) 
				{
					string[] dirNames = Path.GetDirectoryName(directory).Split(
						Path.DirectorySeparatorChar,
						Path.AltDirectorySeparatorChar);

					int index = 0;
					// Leading empty segments are skipped.
					while (index < dirNames.Length && dirNames[index].Length <= 0) {
						++index;
					}

					// Collection stops at the first empty segment.
					while (index < dirNames.Length && dirNames[index].Length > 0) 
					{
						directoryParts.Add(dirNames[index++]);
					}
				}
			}

			if (result == true) {
				parts = (string[])directoryParts.ToArray(typeof(string));
			}

			return result;
		}

		/// <summary>
		/// Ermittelt den Pfad zu einer vorhandenen Datei
		/// </summary>
		/// <returns>Verzeichnis-Teil des Dateipfads, falls existent</returns>
		public static string FindDirectory(string filename)
		{
			// Only the machine-level PATH is searched, in PATH order. The first directory holding
			// the file wins; otherwise FileNotFoundException is thrown.
			string path = Environment.GetEnvironmentVariable(
				"PATH",
				EnvironmentVariableTarget.Machine);

			string[] pathItems = path.Split(';');

			foreach (string item in pathItems)
			{
				if (Directory.Exists(item) == true
					&& File.Exists( Path.Combine(item, filename ) ) == true)
				{
					return item;
				}
			}

			throw new FileNotFoundException(string.Format(
				"Die Datei {0} konnte nicht gefunden werden.",
				filename));
		}
	}
}
