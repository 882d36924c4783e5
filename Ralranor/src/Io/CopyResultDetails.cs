namespace Ralranor.Io
{
	/// <summary>
	/// Ergebnis eines Kopiervorgangs.
	/// </summary>
	public enum CopyResultDetails
	{
		Ok,
		SourceNotReadable,
		DestinationNotWritable
	}
}
