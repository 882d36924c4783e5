namespace Ralranor.Licensing
{
	/// <summary>
	/// Versions of the license document format; the number is the one in the document's
	/// processing instruction.
	/// </summary>
	public enum Version
	{
		V1 = 1
	}
}
