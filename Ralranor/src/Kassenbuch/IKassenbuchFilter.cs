namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Filter, den ein IKassenbuchEnumerator bei der Auswahl der Kassenbuchsätze anwendet.
	/// </summary>
	public interface IKassenbuchFilter
	{
	}
}
