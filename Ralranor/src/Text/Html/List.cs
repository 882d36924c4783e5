/*
 * Renders a bullet list inside a paragraph: the title's HTML if a title is set, then a ul with
 * each ListItem wrapped in li.
 */
using System.Text;

namespace Ralranor.Text.Html
{
	public class List: HtmlBase
	{
		private TextBlock				m_Title;
		private ListItemCollection		m_Items;

		public List()
		{
		}

		public List(string title)
		{
			this.Titel = new TextBlock();
			this.Titel.Text = title;
		}

		#region Properties

		public TextBlock Titel
		{
			get
			{
				return m_Title;
			}
			set
			{
				m_Title = value;
			}
		}

		public ListItemCollection Items
		{
			get
			{
				// Items is created on first read, so ToHtml can iterate even when nothing was
				// added. An empty list still writes <ul></ul>.
				if (m_Items == null)
				{
					m_Items = new ListItemCollection();
				}
				return m_Items;
			}
			set
			{
				m_Items = value;
			}
		}

		#endregion


		#region Overwritten Methods

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append("<p>");

			if (this.Titel != null)
			{
				sb.Append(this.Titel.ToHtml(configuration));
			}
			sb.Append("<ul>");
			foreach (ListItem li in this.Items)
			{
				sb.AppendFormat(null, "<li>{0}</li>", li.ToHtml(configuration));
			}
			sb.Append("</ul>");

			sb.Append("</p>");

			return sb.ToString();
		}

		#endregion
	}
}
