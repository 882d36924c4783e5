using System.IO;

using Ralranor.Infrastructure;
using Ralranor.Log;

namespace Ralranor.Io
{
	/// <summary>
	/// Fabrikklasse zum Erstellen von ResumableStream-Instanzen.
	/// 
	/// <see cref="Ralranor.Io.ResumableStream"/>
	/// </summary>	
	public class ResumableStreamFactory : ITransformingStreamFactory
	{
		/// <summary>
		/// Part-Datei.
		/// </summary>
		private IFile m_PartFile;

		/// <summary>
		/// Logger.
		/// </summary>
		private ILogger m_Logger;
		
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="partFile">Part-Datei.</param>
		/// <param name="logger">Logger.</param>
		public ResumableStreamFactory(IFile partFile, ILogger logger)
		{
			// The logger may be null; ResumableStream then substitutes LogNull.
			Ensure.ArgumentNotNull(partFile, "partFile");

			m_PartFile = partFile;
			m_Logger   = logger;
		}
		
		/// <summary>
		/// Siehe ITransformingStreamFactory.
		/// </summary>
		public Stream Create(Stream underlyingStream)
		{
			// Every stream created here uses the same part file.
			return new ResumableStream(underlyingStream, m_PartFile, m_Logger);
		}
	}
}
