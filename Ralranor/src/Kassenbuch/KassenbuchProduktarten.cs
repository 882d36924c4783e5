namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Produktarten eines Kassenbuchsatzes. The code names no value; callers pass one through and
	/// the writer writes its number.
	/// </summary>
	public enum KassenbuchProduktarten
	{
	}
}
