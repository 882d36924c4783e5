namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Liefert die gespeicherten Kassenbuchsätze; filter darf null sein.
	/// </summary>
	public interface IKassenbuchEnumerator
	{
		KassenbuchObjectCollection Enumerate(params IKassenbuchFilter[] filter);
	}
}
