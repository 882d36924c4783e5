/*
 * Holds one name and value pair of an INI section, as IniReader fills it from a name=value line
 * and writes it back on save.
 */
namespace Ralranor.Io
{
	/// <summary>
	/// Summary description for IniKey.
	/// </summary>
	public class IniKey
	{
		private string m_Name;
		private string m_Value;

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

		#region Value
		public string Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
			}
		}
		#endregion

		#endregion
	}
}
