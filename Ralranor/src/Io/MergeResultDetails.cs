namespace Ralranor.Io
{
	/// <summary>
	/// Ergebnis des Zusammenführens zweier Verzeichnisse.
	/// </summary>
	public enum MergeResultDetails
	{
		Ok,
		FirstSourceDirectoryNotReadable,
		SecondSourceDirectoryNotReadable,
		Conflict,
		DestinationDirectoryNotWritable
	}
}
