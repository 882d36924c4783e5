/*
 * Cash book logic that records bookings, computes cash balances per currency and payment type, and
 * commits or discards pending bookings. Each Write gives a record a fresh sequence number, writes
 * it to a temporary store and keeps the Clone result for a later Commit. It then recomputes the
 * cash balances and pushes them to the transfer module. Reads enumerate all records, separate
 * temporary ones by a "TEMP" prefix in Bemerkung, and remove duplicate Belegnummer values before
 * summing. Commit removes the prefix and writes the kept records permanently, while Rollback
 * discards them; either way the temporary file is deleted.
 */
using System;
using System.Collections;


namespace Ralranor.Kassenbuch
{
	public class KassenbuchModul : IKassenbuchModul
	{
		private IKassenbuchEnumerator m_KassenbuchEnumerator;
		private IKassenbuchWriter m_KassenbuchWriter;
		private Ralranor.Data.Reader.ISequentialNumberManager m_SequentialNumberManager;
		private IUebertragModul m_UebertragModul;

		private string m_Personalnummer;
		private string m_DeviceIdIntern;
		private string m_LoginId;
		private string m_Bezugswaehrung;

		private int m_PersonalId;
		private Int32 m_MandantId;


		/// <summary>
		/// Holds the document numbers already placed in the current GetInternal result. It is
		/// cleared at the start of every GetInternal call.
		/// </summary>
		private ArrayList m_Belegnummern;
		/// <summary>
		/// Holds the records written to the temporary store since the last successful Commit or
		/// Rollback. Commit writes exactly these.
		/// </summary>
		private KassenbuchObjectCollection m_TempKassensaetze;

		/// <summary>
		/// Maps a currency-plus-payment-type key to the KassenbuchInfo that sums that group. It is
		/// cleared in GetInternal, so ProcessRecords has to run after GetInternal within the same
		/// calculation, as GetKassenbestand does.
		/// </summary>
		private Hashtable m_TempKassenInfosHashtable;


		#region Properties

		private string Personalnummer
		{
			get
			{
				return m_Personalnummer;
			}
		}

		private string DeviceIdIntern
		{
			get
			{
				return m_DeviceIdIntern;
			}
		}

		private IKassenbuchWriter KassenbuchWriter
		{
			get
			{
				return m_KassenbuchWriter;
			}
		}

		private string LoginId
		{
			get
			{
				return m_LoginId;
			}
		}

		private int PersonalId
		{
			get
			{
				return m_PersonalId;
			}
		}

		private Int32 MandantId
		{
			get
			{
				return m_MandantId;
			}
		}

		private string Bezugswaehrung
		{
			get
			{
				return m_Bezugswaehrung;
			}
		}

		private ArrayList Belegnummern
		{
			get
			{
				if(m_Belegnummern == null)
				{
					m_Belegnummern = new ArrayList();
				}

				return m_Belegnummern;
			}
		}

		private KassenbuchObjectCollection TempKassensaetze
		{
			get
			{
				if(m_TempKassensaetze == null)
				{
					m_TempKassensaetze = new KassenbuchObjectCollection();
				}

				return m_TempKassensaetze;
			}
		}

		private Hashtable TempKassenInfosHashtable
		{
			get
			{
				if(m_TempKassenInfosHashtable == null)
				{
					m_TempKassenInfosHashtable = new Hashtable();
				}

				return m_TempKassenInfosHashtable;
			}
		}

		#endregion Properties
		
		#region Konstruktoren

		/// <summary>
		/// Initialisiert ein KassenbuchModul
		/// </summary>
		public KassenbuchModul(IKassenbuchEnumerator kassenbuchEnumerator, IKassenbuchWriter kassenbuchWriter,
								Ralranor.Data.Reader.ISequentialNumberManager sequentialNumberManager,
								IUebertragModul uebertragModul, string loginId, int personalId,
								Int32 mandantId, string personalnummer,
								string deviceIdIntern, string bezugswaehrung)
		{
			if(kassenbuchEnumerator == null)
			{
				throw new ArgumentNullException("kassenbuchEnumerator", "Ungültiger Kassenbuch-Enumerator");
			}

			if(kassenbuchWriter == null)
			{
				throw new ArgumentNullException("kassenbuchWriter", "Ungültiger Kassenbuch-Writer");
			}
			
			if(sequentialNumberManager == null)
			{
				throw new ArgumentNullException("sequentialNumberManager", "Ungültiger SequentialNumberManager");
			}

			if(uebertragModul == null)
			{
				throw new ArgumentNullException("uebertragModul", "Ungültiges UebertragModul");
			}

			if(loginId == null || loginId.Length == 0)
			{
				throw new ArgumentException("Ungültige Login-Id", "loginId");
			}
			
			if(personalnummer == null || personalnummer.Length == 0)
			{
				throw new ArgumentException("Ungültige Personalnummer", "personalnummer");
			}

			if(deviceIdIntern == null || deviceIdIntern.Length == 0)
			{
				throw new ArgumentException("Ungültige Gerätenummer", "deviceIdIntern");
			}


			// personalId and mandantId are stored without any check.
			if(bezugswaehrung == null || bezugswaehrung.Length == 0)
			{
				throw new ArgumentException("Ungültige Bezugswährung", "bezugswaehrung");
			}


			m_KassenbuchEnumerator = kassenbuchEnumerator;
			m_KassenbuchWriter = kassenbuchWriter;
			m_SequentialNumberManager = sequentialNumberManager;
			m_UebertragModul = uebertragModul;
			m_LoginId = loginId;
			m_PersonalId = personalId;
			m_MandantId = mandantId;
			m_Personalnummer = personalnummer;
			m_DeviceIdIntern = deviceIdIntern;
			m_Bezugswaehrung = bezugswaehrung;
		}

		/// <summary>
		/// Stamps a record with the booking kind, the current time and the session's login, client
		/// and staff ids. The payment type is always set to Bar, whatever the source info said. A
		/// null record is ignored.
		/// </summary>
		private void SetValuesInternal(KassenbuchObject kassenbuchObject, KassenbuchBelegarten belegart, KassenbuchBuchungsarten buchungsart)
		{
			if(kassenbuchObject != null)
			{
				kassenbuchObject.Belegart		= belegart;
				kassenbuchObject.Buchungsart	= buchungsart;
				kassenbuchObject.Datum			= DateTime.Now;
				kassenbuchObject.LoginId		= LoginId;
				kassenbuchObject.MandantId		= MandantId;
				kassenbuchObject.PersonalId		= PersonalId;
				kassenbuchObject.Zahlart		= Zahlarten.Bar;
			}
		}
		#endregion Konstruktoren

		/// <summary>
		/// Returns false for a null record or a null Bemerkung. Otherwise it is true only when
		/// Bemerkung starts with "TEMP", compared case-sensitively.
		/// </summary>
		private bool IsTemprecord(KassenbuchObject kassenbuchObject)
		{
			bool result = true;

			result = result && kassenbuchObject != null;
			result = result && kassenbuchObject.Bemerkung != null;

			result = result && kassenbuchObject.Bemerkung.StartsWith("TEMP");

			return result;
		}

		private void ProcessRecords(KassenbuchObjectCollection kassenbuchsaetze, ArrayList kassenbuchInfos)
		{
			if(kassenbuchsaetze != null && kassenbuchInfos != null)
			{
				foreach(KassenbuchObject kassenbuchObject in kassenbuchsaetze)
				{
					// Records with the same currency string and payment type share one key. An
					// empty currency, which Write uses for the reference currency, forms its own
					// group.
					string key = String.Format("{0}{1}", kassenbuchObject.Waehrung, kassenbuchObject.Zahlart);
			
					KassenbuchInfo kassenbuchInfo;

					if(!TempKassenInfosHashtable.ContainsKey(key))
					{
						kassenbuchInfo = new KassenbuchInfo();
						kassenbuchInfo.Zahlart = kassenbuchObject.Zahlart;
						// An empty stored currency is shown as the reference currency in the
						// returned info.
						kassenbuchInfo.Waehrung = (kassenbuchObject.Waehrung.Length == 0 ? Bezugswaehrung : kassenbuchObject.Waehrung);

						// The same instance goes into both the table and the caller's list, so
						// later additions to Betrag show up in the returned list.
						TempKassenInfosHashtable.Add(key, kassenbuchInfo);

						kassenbuchInfos.Add(kassenbuchInfo);
					}
					else
					{
						kassenbuchInfo = (KassenbuchInfo)TempKassenInfosHashtable[key];
					}
					
					// Reference-currency groups sum Betrag, and foreign ones sum BetragUrsprung.
					// For example, with Bezugswaehrung "EUR", records ("", 50) and ("", -20) give
					// EUR 30.
					if(kassenbuchInfo.Waehrung.Length == 0 || kassenbuchInfo.Waehrung.ToUpper() == Bezugswaehrung.ToUpper())
					{
						kassenbuchInfo.Betrag += kassenbuchObject.Betrag;
					}
					else
					{
						kassenbuchInfo.Betrag += kassenbuchObject.BetragUrsprung;
					}
				}
			}
		}

		private KassenbuchObjectCollection GetInternal(IKassenbuchFilter[] additionalFilter)
		{
			// GetKassenbestand passes null here. Get passes the caller's filters.
			KassenbuchObjectCollection allKassenbuchsaetze = KassenbuchEnumerator.Enumerate(additionalFilter);
			KassenbuchObjectCollection result = new KassenbuchObjectCollection();
			
			KassenbuchObjectCollection normalRecords = new KassenbuchObjectCollection();
			KassenbuchObjectCollection tempRecords = new KassenbuchObjectCollection();

			Belegnummern.Clear();
			TempKassenInfosHashtable.Clear();

			foreach(KassenbuchObject kassenbuchObject in allKassenbuchsaetze)
			{
				if(IsTemprecord(kassenbuchObject))
				{
					tempRecords.Add(kassenbuchObject);
				}
				else
				{
					normalRecords.Add(kassenbuchObject);
				}
			}

			// Normal records are added before temporary ones, so a committed record wins over a
			// temporary record with the same Belegnummer. Within each group the first occurrence
			// is kept.
			foreach(KassenbuchObject kassenbuchObject in normalRecords)
			{
				if(!Belegnummern.Contains(kassenbuchObject.Belegnummer))
				{
					Belegnummern.Add(kassenbuchObject.Belegnummer);
					result.Add(kassenbuchObject);
				}
			}

			foreach(KassenbuchObject kassenbuchObject in tempRecords)
			{
				if(!Belegnummern.Contains(kassenbuchObject.Belegnummer))
				{
					Belegnummern.Add(kassenbuchObject.Belegnummer);
					result.Add(kassenbuchObject);
				}
			}

			return result;
		}

		#region IKassenbuchModul Members

		public IKassenbuchEnumerator KassenbuchEnumerator
		{
			get
			{
				return m_KassenbuchEnumerator;
			}
		}

		public IUebertragModul UebertragModul
		{
			get
			{
				return m_UebertragModul;
			}
		}

		public bool Write(KassenbuchObject kassenbuchObject)
		{
			bool result = true;

			result = result && kassenbuchObject != null;

			if(result)
			{
				// A currency equal to the reference currency, ignoring case, is stored as an empty
				// string. For example, with reference "EUR", "eur" becomes "".
				kassenbuchObject.Waehrung = (kassenbuchObject.Waehrung.ToUpper() == Bezugswaehrung.ToUpper() ? "" : kassenbuchObject.Waehrung);

				kassenbuchObject.DeviceIdIntern = DeviceIdIntern;
				kassenbuchObject.Personalnummer = Personalnummer;

				// Every call draws a new number, replacing any Belegnummer the caller set.
				kassenbuchObject.Belegnummer = m_SequentialNumberManager.Get();

				// If the temporary write fails, nothing is kept for Commit, no balance is pushed
				// and false is returned.
				result = result && KassenbuchWriter.WriteTemp(kassenbuchObject);

				if(result)
				{
					TempKassensaetze.Add(kassenbuchObject.Clone() as KassenbuchObject);
				}
			}	

			if(result)
			{
				// After each successful write, all Bar balances are recomputed by a full
				// enumeration and handed to the transfer module. If there are no Bar groups,
				// nothing is pushed and the result stays true.
				KassenbuchInfo[] bars = GetKassenbestand(Zahlarten.Bar);
				if(bars != null && bars.Length > 0)
				{
					result = result && UebertragModul.Set(bars);
				}
			}

			return result;
		}

		public bool Write(KassenbuchObjectCollection kassenbuchObjects)
		{
			bool result = true;

			result = result && kassenbuchObjects != null;

			if(result)
			{
				foreach(KassenbuchObject kassenbuchObject in kassenbuchObjects)
				{
					// The && stops writing at the first failure, so the remaining objects are
					// skipped. Each successful Write has already pushed balances; the block below
					// pushes them once more.
					result = result && Write(kassenbuchObject);
				}

				if(result)
				{
					KassenbuchInfo[] bars = GetKassenbestand(Zahlarten.Bar);
					if(bars != null && bars.Length > 0)
					{
						result = result && UebertragModul.Set(bars);
					}
				}
			}
			
			return result;
		}

		public bool WriteErstbestand(KassenbuchProduktarten produktart)
		{
			// Takes the balances previously handed to the transfer module and books them as
			// opening balances.
			KassenbuchInfo[] kassenbuchInfos = UebertragModul.Get();

			return WriteErstbestand(produktart, KassenbuchBuchungsarten.Automatisch, kassenbuchInfos);
		}

		public bool WriteErstbestand(KassenbuchProduktarten produktart, KassenbuchBuchungsarten buchungsart, params KassenbuchInfo[] kassenbuchInfos)
		{
			bool result = true;

			// A null or empty list returns true without writing anything.
			if(kassenbuchInfos != null && kassenbuchInfos.Length > 0)
			{
				foreach(KassenbuchInfo kassenbuchInfo in kassenbuchInfos)
				{	
					KassenbuchObject kassenbuchObject = new KassenbuchObject();
					kassenbuchObject.Produktart = produktart;
					kassenbuchObject.Waehrung = kassenbuchInfo.Waehrung;

					// Reference-currency amounts go into Betrag and foreign ones into
					// BetragUrsprung, matching how ProcessRecords sums them.
					if(kassenbuchInfo.Waehrung.Length == 0 || kassenbuchInfo.Waehrung.ToUpper() == Bezugswaehrung.ToUpper())
					{
						kassenbuchObject.Betrag = kassenbuchInfo.Betrag;
					}
					else
					{
						kassenbuchObject.BetragUrsprung = kassenbuchInfo.Betrag;
					}

					SetValuesInternal(kassenbuchObject, KassenbuchBelegarten.Saldovortrag, buchungsart);

					// Write then assigns the number, device and staff data and pushes balances.
					// The && stops at the first failure.
					result = result && Write(kassenbuchObject);
				}
			}
			
			return result;
		}

		public bool WriteAblieferung(KassenbuchProduktarten produktart, KassenbuchBuchungsarten buchungsart, params KassenbuchInfo[] kassenbuchInfos)
		{
			bool result = true;

			// Unlike WriteErstbestand, a null or empty list returns false here.
			result = result && kassenbuchInfos != null && kassenbuchInfos.Length > 0;

			if(result)
			{
				foreach(KassenbuchInfo kassenbuchInfo in kassenbuchInfos)
				{	
					KassenbuchObject kassenbuchObject = new KassenbuchObject();
					kassenbuchObject.Produktart = produktart;
					kassenbuchObject.Waehrung = kassenbuchInfo.Waehrung;

					if(kassenbuchObject.Waehrung.Length == 0 || kassenbuchObject.Waehrung.ToUpper() == Bezugswaehrung.ToUpper())
					{
						kassenbuchObject.Betrag = kassenbuchInfo.Betrag;
						// A delivery is booked negative so it lowers the balance. For example, an
						// amount of 100 is stored as -100.
						kassenbuchObject.Betrag = kassenbuchObject.Betrag * -1;
					}
					else
					{
						kassenbuchObject.BetragUrsprung = kassenbuchInfo.Betrag;
						kassenbuchObject.BetragUrsprung = kassenbuchObject.BetragUrsprung * -1;
					}

					
					SetValuesInternal(kassenbuchObject, KassenbuchBelegarten.Ablieferung, buchungsart);

					result = result && Write(kassenbuchObject);
				}

				if(result)
				{
					KassenbuchInfo[] bars = GetKassenbestand(Zahlarten.Bar);
					if(bars != null && bars.Length > 0)
					{
						// Result is assigned rather than combined with &&; it is already true at
						// this point.
						result = UebertragModul.Set(bars);
					}
				}
			}
		
			
			return result;
		}

		/// <summary>
		/// Returns null rather than an empty array when no group has the requested payment type.
		/// </summary>
		public KassenbuchInfo[] GetKassenbestand(Zahlarten zahlart)
		{
			KassenbuchInfo[] allKassenbuchInfos = GetKassenbestand();

			if(allKassenbuchInfos == null)
			{
				return null;
			}

			ArrayList resultList = new ArrayList();

			foreach(KassenbuchInfo kassenbuchInfo in allKassenbuchInfos)
			{
				if(kassenbuchInfo.Zahlart == zahlart)
				{
					resultList.Add(kassenbuchInfo);
				}
			}

			if(resultList.Count <= 0)
			{
				return null;
			}
			else
			{
				return (KassenbuchInfo[])resultList.ToArray(typeof(KassenbuchInfo));
			}
		}

		public KassenbuchInfo[] GetKassenbestand()
		{
			ArrayList resultList = new ArrayList();

			// Recomputes everything from a fresh enumeration on each call.
			ProcessRecords(GetInternal(null), resultList);	

			if(resultList.Count <= 0)
			{
				return null;
			}
			else
			{
				return (KassenbuchInfo[])resultList.ToArray(typeof(KassenbuchInfo));
			}
		}

		public KassenbuchObjectCollection Get(params IKassenbuchFilter[] filter)
		{
			return GetInternal(filter);
		}


		public bool Commit()
		{
			bool result = true;

			foreach(KassenbuchObject kassenbuchObject in TempKassensaetze)
			{
				kassenbuchObject.Bemerkung = (kassenbuchObject.Bemerkung != null ? kassenbuchObject.Bemerkung : "");
				// Exactly four characters are removed after the prefix check, so "TEMPabc" becomes
				// "abc". A null Bemerkung becomes "".
				if(kassenbuchObject.Bemerkung.StartsWith("TEMP"))
				{
					kassenbuchObject.Bemerkung = kassenbuchObject.Bemerkung.Substring(4, kassenbuchObject.Bemerkung.Length - 4);
				}

				// Writing stops at the first failure. The list and temporary file are then kept,
				// so a later Commit starts again from the first record.
				result = result && KassenbuchWriter.Write(kassenbuchObject);
			}

			if(result)
			{
				KassenbuchWriter.DeleteTempFile();
				TempKassensaetze.Clear();
			}

			return result;
		}

		public void Rollback()
		{
			// The temp file is deleted and the records kept for Commit are dropped with it.
			KassenbuchWriter.DeleteTempFile();
			TempKassensaetze.Clear();
		}
		#endregion
	}
}
