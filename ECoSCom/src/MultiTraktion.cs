/*
 * Pairs a read-only integer ID with a list of child entries.
 */
using System.Collections;

namespace ECoSCom
{
	public class MultiTraktion
	{
		#region Felder

		private int m_ID;
		private ArrayList m_Childs;

		#endregion

		#region Eigenschaften

		/// <summary>
		/// Gets the ID of the current locomotive.
		/// </summary>
		public int ID
		{
			get { return m_ID; }
		}

		public ArrayList Childs
		{
			get
			{
				// A null list from the constructor becomes an empty list on first read, so callers
				// never get null.
				if (m_Childs == null)
				{
					m_Childs = new ArrayList();
				}

				return m_Childs;
			}
		}

		#endregion

		#region Construktor

		public MultiTraktion(int id, ArrayList childs)
		{
			m_ID = id;
			m_Childs = childs;
		}

		#endregion
	}
}
