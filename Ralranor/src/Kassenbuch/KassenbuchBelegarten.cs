namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Belegarten eines Kassenbuchsatzes. Only the values the code uses are known.
	/// </summary>
	public enum KassenbuchBelegarten
	{
		Saldovortrag,
		Ablieferung
	}
}
