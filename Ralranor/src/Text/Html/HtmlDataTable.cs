/*
 * A DataTable whose rows hold TD cells, added directly or taken from an HtmlRowBuilder.
 */
namespace Ralranor.Text.Html
{
	public class HtmlDataTable: System.Data.DataTable
	{
		private TABLE	m_table = new TABLE();

		#region properties

		public TABLE TableAttributes
		{
			get
			{
				return m_table;
			}
		}

		#endregion


		public HtmlDataTable()
		{
		}

		public void InsertRow(params TD[] tdList)
		{
			// The cells fill the columns in order, so the table needs at least as many columns as
			// there are cells.
			Rows.Add((object[])tdList);
		}

		public void InsertRow(HtmlRowBuilder builder)
		{
			InsertRow(builder.Row);
		}
	}
}
