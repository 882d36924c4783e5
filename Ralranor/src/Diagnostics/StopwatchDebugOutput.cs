using System;
using System.Diagnostics;

namespace Ralranor.Diagnostics
{
	/// <summary>
	/// Klasse, die mit Hilfe von IDisposable die Laufzeit eines Scopes mißt.
	/// </summary>
	public class StopwatchDebugOutput : IDisposable
	{
		private readonly Stopwatch _stopwatch;
		private readonly string _logText;

		/// <summary>
		/// Create a new instance of a StopwatchDebugOutput
		/// </summary>
		public StopwatchDebugOutput()
			: this(string.Empty)
		{
			
		}

		/// <summary>
		/// Create a new instance of a StopwatchDebugOutput
		/// </summary>
		/// <param name="format">The format.</param>
		public StopwatchDebugOutput(string format)
		{
      _stopwatch = Stopwatch.StartNew();
			// Both null and empty fall back to "{0} ms", so 37 elapsed ms prints "37 ms".
			_logText = format == null || format == "" ? "{0} ms" : format;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
      // Elapsed time is measured when Dispose runs, so a using block times exactly its own body.
      Debug.WriteLine(string.Format(_logText, _stopwatch.ElapsedMilliseconds));
		}
	}
}
