using System;

using ECoSCom;
using Ralranor.Log;

namespace ECoSObj
{
	/// <summary>
	/// One function (func[n]) of a locomotive. The setting follows the station: setting it sends
	/// set(lokId,func[n,0|1]), and the station's reply or event comes back through the
	/// locomotive as SettingChanged.
	/// </summary>
	public class ECoSLokFunction
	{
		#region Onchanged-Event

		/// <summary>
		/// EventSettingChanged
		/// </summary>
		public delegate void OnChangedEvent(int id, bool setting);

		/// <summary>
		/// EventSettingChanged
		/// </summary>
		public event OnChangedEvent OnChanged;

		#endregion

		#region Member

		private ILogger m_Logger = null;
		private ECoSCom.CGCom m_ECoSCom = null;
		private ECoSLok m_Lok = null;
		private int m_ID = 0;
		private bool m_Setting = false;
		private int m_Symbol = 0;
		private string m_Type = "";

		#endregion

		#region Initialize

		/// <summary>
		/// Instantiate Object
		/// </summary>
		public ECoSLokFunction(ILogger logger, ECoSCom.CGCom ecosCom, ECoSLok lok, int id)
		{
			m_Logger = logger;
			m_ECoSCom = ecosCom;
			m_Lok = lok;
			m_ID = id;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property ID (number n of func[n])
		/// </summary>
		public int ID
		{
			get
			{
				return m_ID;
			}
		}

		/// <summary>
		/// Property Setting
		/// </summary>
		public bool Setting
		{
			get
			{
				return m_Setting;
			}
			set
			{
				// Nothing is sent when the value equals the last state reported by the station;
				// the stored value changes only when the station reports it back.
				if (m_Setting != value)
				{
					if (!m_Lok.HasControl)
					{
						m_Lok.HasControl = true;
					}

					//Set Function
					m_ECoSCom.AddRequest(m_Lok.ID, "set", string.Format("func[{0},{1}]", m_ID.ToString(), value ? "1" : "0"));

					m_Lok.HasControl = false;
				}
			}
		}

		/// <summary>
		/// Property Symbol
		/// </summary>
		public int Symbol
		{
			get
			{
				return m_Symbol;
			}
			set
			{
				m_Symbol = value;
			}
		}

		/// <summary>
		/// Property Type (switch, moment, ...)
		/// </summary>
		public string Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
			}
		}

		#endregion

		#region Public-Methodes

		/// <summary>
		/// Setting reported by the station; sends nothing back.
		/// </summary>
		public void SettingChanged(bool setting)
		{
			if (m_Setting != setting)
			{
				m_Setting = setting;
				if (OnChanged != null)
				{
					OnChanged(m_ID, m_Setting);
				}
			}
		}

		#endregion
	}
}
