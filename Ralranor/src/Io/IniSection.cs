/*
 * Holds a section name and its IniKey entries; Keys creates the list on first access, so it is
 * never null and a new section starts empty.
 */
using System.Collections;

namespace Ralranor.Io
{
	/// <summary>
	/// Summary description for IniSection.
	/// </summary>
	public class IniSection
	{
		private string m_Name;
		private ArrayList m_Keys;

		#region Properties

		#region Name
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}
		#endregion

		#region Keys
		public ArrayList Keys
		{
			get
			{
				if (m_Keys == null)
				{
					m_Keys = new ArrayList();
				}
				return m_Keys;
			}
		}
		#endregion

		#endregion
	}
}
