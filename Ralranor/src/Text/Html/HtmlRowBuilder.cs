/*
 * Collects TD cells one at a time and returns them as an array, so a row can be built and passed
 * to HtmlDataTable.InsertRow. Clear empties the builder for the next row.
 */
using System.Collections;

namespace Ralranor.Text.Html
{
	public class HtmlRowBuilder
	{
		private ArrayList	m_values = new ArrayList();

		public TD[] Row
		{
			get
			{
				return (TD[])m_values.ToArray(typeof(TD));
			}
		}

		/// <summary>
		/// Each call adds one cell. A null cellAttributes goes to CreateRow(string), which comes
		/// back here with a new TD, so the recursion stops after one step.
		/// </summary>
		public void CreateRow(string cellValue, TD cellAttributes)
		{
			if (cellValue == null)
			{
				cellValue = "";
			}

			if (cellAttributes == null)
			{
				CreateRow(cellValue);
				return;
			}

			TD td = new TD(cellAttributes);
			td.InLay = cellValue;

			m_values.Add(td);
		}

		public TD CreateRow(string cellValue)
		{
			if (cellValue == null)
			{
				cellValue = "";
			}
			CreateRow(cellValue, new TD());
			return (TD)m_values[m_values.Count-1];
		}

		public void CreateRow(TD cellAttributes, params string[] cellValues)
		{
			if (cellAttributes == null)
			{
				cellAttributes = new TD();
			}
			if (cellValues == null)
			{
				return;
			}
			foreach (string s in cellValues)
			{
				if (s != null)
				{
					CreateRow(s, cellAttributes);
				}
			}
		}

		public void Clear()
		{
			m_values.Clear();
		}

	}
}
