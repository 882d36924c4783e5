/*
 * Renders a full-width table whose rows are TableViewRowBase objects, written in the order added.
 * Nulls are skipped both in Add and when rendering.
 */
using System.Text;
using System.Collections;

namespace Ralranor.Text.Html
{
	public class TableView: HtmlBase
	{
		private ArrayList	m_Items = new ArrayList();

		public void Add(TableViewRowBase item)
		{
			if (item != null)
			{
				m_Items.Add(item);
			}
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<table width=\"100%\">");
			foreach (TableViewRowBase item in m_Items)
			{
				if (item != null)
				{
					sb.Append(item.ToHtml(configuration));
				}
			}
			sb.Append("</table>");
			return sb.ToString();
		}
	}
}
