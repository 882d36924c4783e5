using System.Windows.Forms;
using ControlGuiConst;

namespace ControlGui
{
	//***********************************************
	//	Sample für Thread
	//***********************************************
	public class ThreadSample
	{
		/// <summary>
		/// One queued sample start. Only the sample name is fixed at construction; status and
		/// options can be changed later.
		/// </summary>
		string m_Sample;				// enthält den zu startenden Sample
		ThreadSampleStatus m_Status;	// enthält den Status des Wav-Files
		Options m_Option;				// enthält die Optionen für die Option-Anzeige

		// Get für m_Sample
		public string Sample
		{
			get { return m_Sample; }
		}

		// Get und Set für m_Status
		public ThreadSampleStatus Status
		{
			get { return m_Status; }
			set { m_Status = value; }
		}
		// Get und Set für m_Option
		public Options Option
		{
			get { return m_Option; }
			set { m_Option = value; }
		}

		// Konstruktor, hier ist der mindestens setzbare Wert bei Construktion gesetzt
		public ThreadSample(string sample, Options option)
		{        
			m_Sample = sample;
			m_Option = option;
			// Every new instance starts as Waiting, whatever sample or option it carries.
			m_Status = ThreadSampleStatus.Waiting;

		}
	}

	//***********************************************
	//	Eintrag für Sample
	//***********************************************
	public class Sample_Entry
	{
		/// <summary>
		/// Starts wave samples on one stream when the given trigger and function value occur.
		/// Fields keep their defaults, zero or null, until set.
		/// </summary>
		int m_Stream;				// welcher Stream soll verändert werden
		Trigger m_Trigger;			// welcher Trigger löst die Aktion aus
		int m_Value;				// welcher Funktionswert löst die  Aktion aus
		int m_InitialVolume;		// welche Lautstärke soll eingestellt werden
		string[] m_Sample;			// welcher Wave-Sample soll gestartet werden
		Options[] m_Options;		// Welche Optionen soll für die Anzeige verwendet werden

		// get und set für Stream
		public int Stream
		{
			get { return m_Stream; }
			set { m_Stream = value; }
		}
		// get und set für Trigger
		public Trigger Trigger
		{
			get { return m_Trigger; }
			set { m_Trigger = value; }
		}

		// get und set für Value
		public int Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		// get und set für InitialVolume
		public int InitialVolume
		{
			get { return m_InitialVolume; }
			set { m_InitialVolume = value; }
		}

		//get und set für Sample
		public string[] Sample
		{
			// Returns the stored array itself, so a caller's changes to it show up in this entry.
			get { return m_Sample; }
			set { m_Sample = value; }
		}

		// get und set für Options
		public Options[] Options
		{
			// As with Sample, the array is shared, not copied.
			get { return m_Options; }
			set { m_Options = value; }
		}
	}

	//***********************************************
	//	Eintrag für Volume
	//***********************************************
	public class Volume_Entry
	{
		/// <summary>
		/// Same Stream, Trigger and Value rules as Sample_Entry, but sets a single volume.
		/// </summary>
		int m_Stream;				// welcher Stream soll verändert werden
		Trigger m_Trigger;			// welcher Trigger löst die Aktion aus
		int m_Value;				// welcher Funktionswert löst die  Aktion aus
		int m_Volume;				// welche Lautstärke soll eingestellt werden

		// get und set für Stream
		public int Stream
		{
			get { return m_Stream; }
			set { m_Stream = value; }
		}
		// get und set für Trigger
		public Trigger Trigger
		{
			get { return m_Trigger; }
			set { m_Trigger = value; }
		}

		// get und set für Value
		public int Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		// get und set für Volume
		public int Volume
		{
			get { return m_Volume; }
			set { m_Volume = value; }
		}
	}

	//***********************************************
	//	Eintrag für Frequency
	//***********************************************
	public class Frequency_Entry
	{
		/// <summary>
		/// Same shape as Volume_Entry, but sets the stream's frequency.
		/// </summary>
		int m_Stream;				// welcher Stream soll verändert werden
		Trigger m_Trigger;			// welcher Trigger löst die Aktion aus
		int m_Value;				// welcher Funktionswert löst die  Aktion aus
		int m_Frequency;			// welche Frequenz soll eingestellt werden

		// get und set für Stream
		public int Stream
		{
			get { return m_Stream; }
			set { m_Stream = value; }
		}
		// get und set für Trigger
		public Trigger Trigger
		{
			get { return m_Trigger; }
			set { m_Trigger = value; }
		}

		// get und set für Value
		public int Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		// get und set für Frequency
		public int Frequency
		{
			get { return m_Frequency; }
			set { m_Frequency = value; }
		}
	}
}
