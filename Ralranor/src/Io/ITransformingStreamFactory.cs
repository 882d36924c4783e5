using System.IO;

namespace Ralranor.Io
{
	/// <summary>
	/// Erzeugt einen Stream, der einen darunterliegenden Stream umwandelt.
	/// </summary>
	public interface ITransformingStreamFactory
	{
		Stream Create(Stream underlyingStream);
	}
}
