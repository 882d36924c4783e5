namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Schreibt Kassenbuchsätze, vorläufig (temp) oder endgültig.
	/// </summary>
	public interface IKassenbuchWriter
	{
		bool Write(KassenbuchObject kassenbuchSatz);

		bool WriteTemp(KassenbuchObject kassenbuchSatz);

		bool WriteTemp(KassenbuchObjectCollection kassenbuchSaetze);

		void DeleteTempFile();
	}
}
