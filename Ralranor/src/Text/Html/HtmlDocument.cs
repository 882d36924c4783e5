/*
 * Renders a whole HTML page in a fixed order. First comes a style block that underlines links,
 * then the head with the title. Next comes a body whose attributes come from the configuration and
 * whose link colors come from one HyperlinkColors value. Last, each added block's HTML is written
 * in insertion order.
 */
using System.Collections;
using System.Text;

namespace Ralranor.Text.Html
{
	public class HtmlDocument: HtmlBase
	{
		#region Variables

		private string		m_HtmlDocumentTitle = "RALRANOR";
		private ArrayList	m_HtmlBlocksOfBody = new ArrayList();
		private HyperlinkColors	m_HyperlinkColor;

		#endregion


		#region Properties

		public string TitleOfDocument
		{
			get
			{
				// A null title set through the setter becomes an empty string on the next read.
				if(m_HtmlDocumentTitle == null)
				{
					m_HtmlDocumentTitle = "";
				}
				return m_HtmlDocumentTitle;
			}
			set
			{
				m_HtmlDocumentTitle = value;
			}
		}

		#endregion

		public HtmlDocument()
			:this(HyperlinkColors.Default)
		{
		}

		public HtmlDocument(HyperlinkColors hyperlinkColor)
		{
			m_HyperlinkColor = hyperlinkColor;
		}

		public void Add(HtmlBase htmlBlock)
		{
			if (htmlBlock != null)
			{
				m_HtmlBlocksOfBody.Add(htmlBlock);
			}
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<style type=\"text/css\">");
			sb.Append("a:link {text-decoration:underline;}");
			sb.Append("a:visited {text-decoration:underline;}");
			sb.Append("</style>");

			// erzeuge den HTML-Code
			sb.AppendFormat(null, "<html><head><title>{0}</title></head><body {1} link=\"{2}\" vlink=\"{2}\" alink=\"{2}\">", TitleOfDocument, configuration.GetBodyAttributes(), ConvertColorToHex(m_HyperlinkColor));
			for (int i = 0; i < m_HtmlBlocksOfBody.Count; i++)
			{
				sb.Append(((HtmlBase)m_HtmlBlocksOfBody[i]).ToHtml(configuration));
			}
			sb.Append("</body></html>");

			return sb.ToString();
		}

		private string ConvertColorToHex(HyperlinkColors color)
		{
			switch (color)
			{
				// Default renders as black, and any color not listed gives an empty value such as
				// link="".
				case HyperlinkColors.Black: case HyperlinkColors.Default:
					return "000000";
				case HyperlinkColors.Red:
					return "FF0000";
				case HyperlinkColors.Blue:
					return "0000FF";
				default:
					return "";
			}
		}
	}
}
