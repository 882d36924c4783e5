namespace Ralranor.Io
{
	/// <summary>
	/// Ergebnis eines Inhaltsvergleichs.
	/// </summary>
	public enum CompareContentResultDetails
	{
		Ok,
		FirstSourceNotReadable,
		SecondSourceNotReadable
	}
}
