namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Zahlarten eines Kassenbuchsatzes. Only the value the code uses is known.
	/// </summary>
	public enum Zahlarten
	{
		Bar
	}
}
