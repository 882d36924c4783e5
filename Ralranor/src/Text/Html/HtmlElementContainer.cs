/*
 * Groups HTML elements and renders them by joining each child's HTML in insertion order, with no
 * surrounding tag. Add drops nulls, so ToHtml can cast every entry to HtmlBase.
 */
using System.Collections;
using System.Text;

namespace Ralranor.Text.Html
{
	public class HtmlElementContainer: HtmlBase
	{
		private ArrayList	m_Elements = new ArrayList();

		public HtmlElementContainer()
		{
		}

		public void Add(HtmlBase htmlElement)
		{
			if (htmlElement != null)
			{
				m_Elements.Add(htmlElement);
			}
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < m_Elements.Count; i++)
			{
				sb.Append(((HtmlBase)m_Elements[i]).ToHtml(configuration));
			}

			return sb.ToString();
		}
	}
}
