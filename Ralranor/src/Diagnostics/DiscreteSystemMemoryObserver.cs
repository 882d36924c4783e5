using System; 
 using System.IO;
 using Ralranor.Infrastructure;
 using Ralranor.Io;
 using Ralranor.Native;

 namespace Ralranor.Diagnostics
 {
 	public class DiscreteSystemMemoryObserver
 	{
 		private readonly IFile m_OutputFile;				// Ausgabedatei

         /// <summary>
         /// Initializes a new instance of the <see cref="DiscreteSystemMemoryObserver"/> class.
         /// </summary>
         /// <param name="outputFile">The output file.</param>
         public DiscreteSystemMemoryObserver(IFile outputFile)
         {
             Ensure.ArgumentNotNull(outputFile, "outputFile");

             m_OutputFile = outputFile; 
        }

        /// <summary>
        /// Schreibt die aktuelle Speicherbelegung in die Loggingdatei
        /// </summary>
        public void Capture()
        {
            Stream fileStream = null;
            StreamWriter writer = null;

            try
            {
                // Appends to an existing file instead of overwriting it, so repeated captures
                // build one continuous CSV log.
                fileStream = m_OutputFile.Exists() ? m_OutputFile.Open() : m_OutputFile.Create();
                // Seeks to the end so new rows follow the old ones; the position is still 0 only
                // for a new or empty file.
                fileStream.Position = fileStream.Length;

                writer = new StreamWriter(fileStream);
                // The header goes only into an empty file, so each file gets exactly one header
                // line however often Capture runs.
                if (fileStream.Position == 0)
                {
                    WriteHeader(writer);
                }

                WriteStatus(writer, WinApi.GlobalMemoryStatus());
            }
            finally
            {
                // Closing the writer also closes the underlying stream; the stream is closed
                // directly only when creating the writer failed.
                if (writer != null)
                {
                    writer.Close();
                }
                else if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

 		/// <summary>
 		/// schreibt den übergebenen Speichertatus 
 		/// </summary>
 		/// <param name="writer">Writer die das Ergebnis schreibt</param>
 		/// <param name="status">GlobalMemoryStatus </param>
 		private static void WriteStatus(TextWriter writer, WinApi.MemoryStatus status)
 		{
 			// One semicolon-separated row per call, with columns in the same order as the header
 			// written by WriteHeader.
 			writer.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7}",
                DateTime.Now.ToString("s"),												// Zeitpunkt der Messung
 				status.Load, 															// Speicherauslastung
 				status.TotalPhysical, 													// Gesamter physikalischer Speicher
 				status.AvailablePhysical, 												// Freier physikalischer Speicher
 				status.TotalPageFile, 													// Gesamter Auslagerungsdateispeicher
 				status.AvailablePageFile,												// Freier Auslagerungsdateispeicher
 				status.TotalVirtual,													// Gesamter virtueller Speicher
 				status.AvailableVirtual);												// Freier virtueller Speicher

 			// Flushes right away so the row is on disk even if the process stops before the file
 			// is closed.
 			writer.Flush();
        }

 	    private static void WriteHeader(TextWriter writer)
 	    {
 			writer.WriteLine("Zeit;Belastung;PhysischGesamt;PhysischFrei;AuslagerungGesamt;AuslagerungFrei;VirtuellGesamt;VirtuellFrei");
 			writer.Flush();
 	    }
 	}
 }
