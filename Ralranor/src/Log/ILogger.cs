/*
 * Declares the logging contract: messages enter with a level and a source as plain text, as a
 * format string with parameters, or as an exception, and may be forced past MinimumLevel; Flush
 * and Close end the output.
 */
using System;

namespace Ralranor.Log
{
	/// <summary>
	/// Schnittstelle aller Logger.
	/// </summary>
	public interface ILogger
	{
		LogLevel MinimumLevel { get; set; }

		void Add(LogLevel level, string message, string source);

		void Add(LogLevel level, string message, string source, bool force);

		void AddFormat(LogLevel level, string message, string source, params object[] parameters);

		/// <summary>
		/// Here force comes before message, whereas Add takes it as the last argument.
		/// </summary>
		void AddFormat(LogLevel level, bool force, string message, string source, params object[] parameters);

		void AddException(LogLevel level, Exception exception);

		void AddException(LogLevel level, bool force, Exception exception);

		void AddException(LogLevel level, string message, Exception exception);

		void AddException(LogLevel level, string message, Exception exception, params object[] parameters);

		void Flush();

		void Close();
	}
}
