using System;

namespace Ralranor.Diagnostics
{
	/// <summary>
	/// Klasse, die Hilfsmittel zur Verarbeitung von Exceptions enthält.
	/// </summary>
	public class ExceptionUtil
	{

		/// <summary>
		/// Stark vereinfachtes Verfahren um als erstes aussagekräftiges Element im 
		/// StackTrace der übergenen Exception einen Methoden oder Propertynamen aus
		/// dem StackTrace suzulesen.
		/// </summary>
		/// <param name="exception">Zu untersuchende Exception</param>
		/// <returns>Name der Methode/Property oder null wenn nichts gefunden wurde</returns>
		public static string GetFailingMethodName(Exception exception)
		{
			if (exception == null || exception.StackTrace == null)
			{
				return null;
			}

			string[] stackTraceLines = exception.StackTrace.Split('\n');
			for (int i = 0; i < stackTraceLines.Length; i++)
			{
				// Removes the carriage return left over from splitting on '\n' alone, and
				// surrounding indentation.
				stackTraceLines[i] = stackTraceLines[i].Trim('\r', '\n', ' ');

				// Alles bis zum ersten Leerzeichen (wenn es das gibt) weglassen
				int position = stackTraceLines[i].IndexOf(' ');
				int position2 = stackTraceLines[i].IndexOf('(');
				// Removes a leading token such as "at" only when the first space comes before the
				// opening parenthesis, so spaces inside the parameter list are not cut.
				if (position > 0 && position < position2)
				{
					stackTraceLines[i] = stackTraceLines[i].Substring(position + 1);
				}

				// Blank lines are skipped; the first non-empty line wins, so this is the innermost
				// frame.
				if (stackTraceLines[i].Length > 0)
				{
					return stackTraceLines[i];
				}
			}

			return null;
		}
	}
}
