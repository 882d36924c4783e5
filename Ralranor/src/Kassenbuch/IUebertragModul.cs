namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Hält die Überträge (Kassenbestände je Währung) von einem Kassenbuch zum nächsten.
	/// </summary>
	public interface IUebertragModul
	{
		KassenbuchInfo[] Get();

		KassenbuchInfo Get(string waehrung);

		bool Set(decimal uebertrag);

		bool Set(decimal uebertrag, string waehrung);

		bool Set(params KassenbuchInfo[] uebertragInfos);

		void Clear();

		bool Exists();

		bool Exists(string waehrung);
	}
}
