using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Ralranor.Diagnostics
{
	/// <summary>
	/// Measures the running time of a code block and loggs it to a file.
	/// </summary>
	public class StopwatchFileOutput : IDisposable
	{
		private readonly Stopwatch _stopwatch;
		private readonly string _logText;
    private readonly string _path;

		public StopwatchFileOutput(string path)
      : this(path, string.Empty)
		{
			
		}

    public StopwatchFileOutput(string path, string format)
		{
      _stopwatch = Stopwatch.StartNew();
			_logText = format == null || format == "" ? "{0} ms" : format;
      _path = path;
		}

		/// <summary>
    /// Write the log text to the file
		/// </summary>
		public void Dispose()
		{
		    // The time is read before the file is opened, so file access does not count toward the
		    // measurement.
		    long time = _stopwatch.ElapsedMilliseconds;
        // FileShare.None blocks other writers during the append; a concurrent open of the same
        // file fails with an IOException.
        using(var outputFile = new FileStream(_path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
        {
          // OpenOrCreate does not truncate, so moving to the end appends a new line to the file.
          outputFile.Position = outputFile.Length;
          byte[] bytes = new UTF8Encoding().GetBytes(string.Format(_logText, time) + "\r\n");
          outputFile.Write(bytes, 0, bytes.Length);
        }
		}
	}
}
