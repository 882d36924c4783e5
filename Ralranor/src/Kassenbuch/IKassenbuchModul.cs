/*
 * Declares the cash-book module: records are written singly or as a collection, opening stock and
 * deliveries are written by product type with optional KassenbuchInfo values, balances are read
 * per payment type or in total, and Commit and Rollback close a series of writes.
 */
namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Kassenbuch: nimmt Buchungen an und liefert die Kassenbestände.
	/// </summary>
	public interface IKassenbuchModul
	{
		IKassenbuchEnumerator KassenbuchEnumerator { get; }

		IUebertragModul UebertragModul { get; }

		bool Write(KassenbuchObject kassenbuchObject);

		bool Write(KassenbuchObjectCollection kassenbuchObjects);

		bool WriteErstbestand(KassenbuchProduktarten produktart);

		/// <summary>
		/// The params array may be empty, so a call may pass no KassenbuchInfo at all.
		/// </summary>
		bool WriteErstbestand(KassenbuchProduktarten produktart, KassenbuchBuchungsarten buchungsart, params KassenbuchInfo[] kassenbuchInfos);

		bool WriteAblieferung(KassenbuchProduktarten produktart, KassenbuchBuchungsarten buchungsart, params KassenbuchInfo[] kassenbuchInfos);

		KassenbuchInfo[] GetKassenbestand(Zahlarten zahlart);

		KassenbuchInfo[] GetKassenbestand();

		/// <summary>
		/// Takes the same filter array as IKassenbuchEnumerator.Enumerate.
		/// </summary>
		KassenbuchObjectCollection Get(params IKassenbuchFilter[] filter);

		bool Commit();

		void Rollback();
	}
}
