using System;
using System.IO;
using Ralranor.Infrastructure;
using Ralranor.Io;
using Ralranor.Native;
using Ralranor.Threading;

namespace Ralranor.Diagnostics
{
	public class SystemMemoryObserver : ThreadBase		// verwaltet Threads
	{
		private readonly TimeSpan m_ObservationIntervall;	// Beobachtungsintervall
		private readonly IFile m_OutputFile;				// Ausgabedatei

		/// <summary>
		/// Erzeugt eine Instanz der Klasse <see cref="SystemMemoryObserver"/>.
		/// </summary>
		/// <param name="observationIntervall">Beobachtungsintervall.</param>
		/// <param name="outputFile">Speicherort der Ausgabedatei.</param>
		public SystemMemoryObserver(TimeSpan observationIntervall, IFile outputFile)
		{  
			Ensure.ArgumentNotNull(outputFile, "outputFile");

			m_ObservationIntervall = observationIntervall;
			m_OutputFile = outputFile;
		}

		/// <summary>
		/// schreibt den übergebenen Speichertatus in den übergebenen Writer im CSV-Format
		/// </summary>
		/// <param name="writer">Writer der die Ausgabe erzeugt</param>
		/// <param name="status">zu schreibender Speichertatus</param>
		private static void WriteStatus(TextWriter writer, WinApi.MemoryStatus status)
		{
			writer.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7}",
				DateTime.Now.ToString("s"),								// Zeitpunkt der Messung
				status.Load, 											// Speicherauslastung
				status.TotalPhysical, 									// Gesamter physikalischer Speicher
				status.AvailablePhysical, 								// Freier physikalischer Speicher
				status.TotalPageFile, 									// Gesamter Auslagerungsdateispeicher
				status.AvailablePageFile,								// Freier Auslagerungsdateispeicher
				status.TotalVirtual,									// Gesamter virtueller Speicher
				status.AvailableVirtual);								// Freier virtueller Speicher

			writer.Flush();
		}

		/// <summary>
		/// schreibt die Kopfzeile des Logging in den übergebenen TextWriter
		/// </summary>
		/// <param name="writer">Writer der die Ausgabe erzeugt</param>
		private static void WriteHeader(TextWriter writer)
		{
			writer.WriteLine("Zeit;Belastung;PhysischGesamt;PhysischFrei;AuslagerungGesamt;AuslagerungFrei;VirtuellGesamt;VirtuellFrei");
			writer.Flush();
		}

		#region ThreadBase Members

		protected override string ThreadName
		{
			get
			{
        return "SystemMemoryObserver";
			}
		}

    protected override bool IsBackground
    {
      get
      {
        return true;
      }
    }

		protected override void ThreadMethod()
		{
		    Stream fileStream = null;
			StreamWriter writer = null;

			try
			{
				// Opens the file once for the thread's whole lifetime and appends to the end.
				fileStream = m_OutputFile.Exists() ? m_OutputFile.Open() : m_OutputFile.Create();
				fileStream.Position = fileStream.Length;

				writer = new StreamWriter(fileStream);
				// A header is written only into an empty file.
				if (fileStream.Position == 0)
				{
					WriteHeader(writer);
				}

				// The first row is written right away; after that a row follows every interval
				// until shutdown.
				for (; ; )
				{
					WriteStatus(writer, WinApi.GlobalMemoryStatus());

					// false means Stop was called, which ends the loop; the finally block then
					// closes the file.
					if (!CheckState(m_ObservationIntervall))
					{
						break;
					}
				}
			}
			finally
			{
				if (writer != null)
				{
					// The writer closes the underlying stream as well; the stream is closed
					// directly only if the writer was never created.
					writer.Close();
				}
				else if (fileStream != null)
				{
					fileStream.Close();
				}
			}
		}

		#endregion
	}
}
