using System;
using System.IO;
using Ralranor.Io;
using Ralranor.Log;

namespace RalranorExample
{
	/// <summary>
	/// Counts its starts in example.ini and logs each start to example-yyyy-MM-dd.log,
	/// both in the folder given as argument (default: the current folder).
	/// </summary>
	internal static class Program
	{
		private static void Main(string[] args)
		{
			string folder = (args.Length > 0) ? args[0] : Environment.CurrentDirectory;
			ILogger logger = new LogRollingFile(Path.Combine(folder, "example.log"), LogLevel.Info, 7);

			IniReader ini = new IniReader(Path.Combine(folder, "example.ini"));
			int starts = int.Parse(ini.GetKey("Example", "Starts", "0")) + 1;
			ini.SetKey("Example", "Starts", starts.ToString());

			logger.AddFormat(LogLevel.Info, "Start number {0}", "RalranorExample", starts);
			logger.Close();
			Console.WriteLine("Start number {0}, see {1}", starts, folder);
		}
	}
}
