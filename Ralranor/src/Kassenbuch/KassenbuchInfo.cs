namespace Ralranor.Kassenbuch
{
	/// <summary>
	/// Klasse, die einen Kassenbestand darstellt
	/// </summary>

	public class KassenbuchInfo
	{
		private string m_Waehrung;
		private decimal m_Betrag;
		private Zahlarten m_Zahlart;

		/// <summary>
		/// Liefert die verwendete Währung.
		/// </summary>
		public string Waehrung
		{
			get
			{
				// Never returns null: null is stored as "" on first read, so callers can use
				// Length and ToUpper. KassenbuchModul treats "" as the reference currency.
				if(m_Waehrung == null)
				{
					m_Waehrung = "";
				}

				return m_Waehrung;
			}
			set
			{
				m_Waehrung = value;
			}
		}

		/// <summary>
		/// Liefert den summierten Betrag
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
		/// Liefert die Zahlart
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

		#region Konstruktoren

		/// <summary>
		/// Initialisiert ein neues Objekt vom Typ KassenbuchInfo
		/// </summary>
		public KassenbuchInfo()
		{}

		/// <summary>
		/// Initialisiert ein neues Objekt vom Typ KassenbuchInfo
		/// </summary>
		public KassenbuchInfo(decimal betrag)
			: this(betrag, null)
		{}

		/// <summary>
		/// Initialisiert ein neues Objekt vom Typ KassenbuchInfo
		/// </summary>
		public KassenbuchInfo(decimal betrag, string waehrung)
			: this(betrag, waehrung, Zahlarten.Bar)
		{}


		/// <summary>
		/// Initialisiert ein neues Objekt vom Typ KassenbuchInfo
		/// </summary>
		public KassenbuchInfo(decimal betrag, string waehrung, Zahlarten zahlart)
		{
			// A null currency reads back as "". The shorter constructors default to Zahlarten.Bar.
			m_Betrag = betrag;
			m_Waehrung = waehrung;
			m_Zahlart = zahlart;
		}
		#endregion Konstruktoren
	}
}
