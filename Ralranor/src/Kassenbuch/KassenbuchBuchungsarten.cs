namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Buchungsarten eines Kassenbuchsatzes. Only the value the code uses is known.
	/// </summary>
	public enum KassenbuchBuchungsarten
	{
		Automatisch
	}
}
