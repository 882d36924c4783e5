using System;

namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Ein Kassenbuchsatz
	/// </summary>
	public class KassenbuchObject : ICloneable
	{
		private KassenbuchBelegarten m_Belegart;
		private KassenbuchBuchungsarten m_Buchungsart;
		private int m_Druckkennzeichen;
		private DateTime m_Datum;
		private string m_LoginId;
		private Int32 m_MandantId;
		private int m_PersonalId;
		private string m_Personalnummer;
		private string m_DeviceIdIntern;
		private string m_Belegnummer;
		private string m_BelegnummerUrsprung;
		private int m_Position;
		private KassenbuchProduktarten m_Produktart;
		private decimal m_Betrag;
		private string m_Waehrung;
		private decimal m_Wechselkurs = decimal.MinValue;
		private decimal m_BetragUrsprung = decimal.MinValue;
		private Zahlarten m_Zahlart;
		private string m_Storno;
		private string m_Bemerkung;
		private int m_Anzahl;

		#region Properties

		/// <summary>
		/// Belegart
		/// </summary>
		public KassenbuchBelegarten Belegart
		{
			get
			{
				return m_Belegart;
			}
			set
			{
				m_Belegart = value;
			}
		}

		/// <summary>
		/// Buchungsart
		/// </summary>
		public KassenbuchBuchungsarten Buchungsart
		{
			get
			{
				return m_Buchungsart;
			}
			set
			{
				m_Buchungsart = value;
			}
		}

		/// <summary>
		/// Druckkennzeichen
		/// </summary>
		public int Druckkennzeichen
		{
			get
			{
				return m_Druckkennzeichen;
			}
			set
			{
				m_Druckkennzeichen = value;
			}
		}

		/// <summary>
		/// Buchungsdatum und -zeit
		/// </summary>
		public DateTime Datum
		{
			get
			{
				return m_Datum;
			}
			set
			{
				m_Datum = value;
			}
		}

		/// <summary>
		/// Login-ID
		/// </summary>
		public string LoginId
		{
			get
			{
				return m_LoginId;
			}
			set
			{
				m_LoginId = value;
			}
		}

		/// <summary>
		/// Mandant-ID
		/// </summary>
		public Int32 MandantId
		{
			get
			{
				return m_MandantId;
			}
			set
			{
				m_MandantId = value;
			}
		}

		/// <summary>
		/// Personal-ID
		/// </summary>
		public int PersonalId
		{
			get
			{
				return m_PersonalId;
			}
			set
			{
				m_PersonalId = value;
			}
		}

		/// <summary>
		/// Personalnummer
		/// </summary>
		public string Personalnummer
		{
			get
			{
				return m_Personalnummer;
			}
			set
			{
				m_Personalnummer = value;
			}
		}

		/// <summary>
		/// interne Gerätenummer
		/// </summary>
		public string DeviceIdIntern
		{
			get
			{
				return m_DeviceIdIntern;
			}
			set
			{
				m_DeviceIdIntern = value;
			}
		}

		/// <summary>
		/// Belegnummer
		/// </summary>
		public string Belegnummer
		{
			get
			{
				return m_Belegnummer;
			}
			set
			{
				m_Belegnummer = value;
			}
		}

		/// <summary>
		/// Belegnummer des Ursprungsbelegs
		/// </summary>
		public string BelegnummerUrsprung
		{
			get
			{
				return m_BelegnummerUrsprung;
			}
			set
			{
				m_BelegnummerUrsprung = value;
			}
		}

		/// <summary>
		/// Position
		/// </summary>
		public int Position
		{
			get
			{
				return m_Position;
			}
			set
			{
				m_Position = value;
			}
		}

		/// <summary>
		/// Produktart
		/// </summary>
		public KassenbuchProduktarten Produktart
		{
			get
			{
				return m_Produktart;
			}
			set
			{
				m_Produktart = value;
			}
		}

		/// <summary>
		/// Betrag in der Bezugswährung
		/// </summary>
		public decimal Betrag
		{
			get
			{
				return m_Betrag;
			}
			set
			{
				m_Betrag = value;
			}
		}

		/// <summary>
		/// Währung ("" für die Bezugswährung)
		/// </summary>
		public string Waehrung
		{
			get
			{
				return m_Waehrung;
			}
			set
			{
				m_Waehrung = value;
			}
		}

		/// <summary>
		/// Wechselkurs (decimal.MinValue: nicht gesetzt)
		/// </summary>
		public decimal Wechselkurs
		{
			get
			{
				return m_Wechselkurs;
			}
			set
			{
				m_Wechselkurs = value;
			}
		}

		/// <summary>
		/// Betrag in der Fremdwährung (decimal.MinValue: nicht gesetzt)
		/// </summary>
		public decimal BetragUrsprung
		{
			get
			{
				return m_BetragUrsprung;
			}
			set
			{
				m_BetragUrsprung = value;
			}
		}

		/// <summary>
		/// Zahlart
		/// </summary>
		public Zahlarten Zahlart
		{
			get
			{
				return m_Zahlart;
			}
			set
			{
				m_Zahlart = value;
			}
		}

		/// <summary>
		/// Stornokennzeichen
		/// </summary>
		public string Storno
		{
			get
			{
				return m_Storno;
			}
			set
			{
				m_Storno = value;
			}
		}

		/// <summary>
		/// Bemerkung
		/// </summary>
		public string Bemerkung
		{
			get
			{
				return m_Bemerkung;
			}
			set
			{
				m_Bemerkung = value;
			}
		}

		/// <summary>
		/// Anzahl
		/// </summary>
		public int Anzahl
		{
			get
			{
				return m_Anzahl;
			}
			set
			{
				m_Anzahl = value;
			}
		}

		#endregion Properties

		#region ICloneable Members

		/// <summary>
		/// Liefert eine Kopie des Kassenbuchsatzes; alle Felder sind Werte oder Strings.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion
	}
}
