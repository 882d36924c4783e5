/*
 * Renders a title row: one bold, masked title in a cell spanning two columns, with background and
 * text colors chosen by the constructor.
 */
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class TableViewTitleRow : TableViewRowBase
	{
		private string m_Title;
		private Color m_TextColor;
		private Color m_BackgroundColor;

		public TableViewTitleRow(string title)
		{
			m_Title = title;
			m_BackgroundColor = Color.FromArgb(170,170,255);
			m_TextColor = Color.Black;
		}
		/// <summary>
		/// alert selects the alert background and red text; otherwise the colors match the
		/// one-argument constructor.
		/// </summary>
		public TableViewTitleRow(string title, bool alert)
		{
			m_Title = title;
			if(alert)
			{
				m_BackgroundColor = Color.FromArgb(255,153,153);
				m_TextColor = Color.Red;
			}
			else
			{
				m_BackgroundColor = Color.FromArgb(170,170,255);
				m_TextColor = Color.Black;
			}
		}
		/// <summary>
		/// Only the background is set; m_TextColor keeps the default Color value, and its ToArgb is
		/// what reaches the font attributes.
		/// </summary>
		public TableViewTitleRow(string title, System.Drawing.Color backgroundColor)
		{
			m_Title = title;
			m_BackgroundColor = backgroundColor;
		}
		#region Ueberschriebene Methoden
		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			return string.Format("<tr bgcolor=\"#{0}\"><td align=\"left\" colspan=\"2\"><font {1}><b>{2}</b></font></td></tr>",
				                  HtmlHelper.Convert(m_BackgroundColor),
				                  configuration.GetFontAttributes("Arial",2,m_TextColor.ToArgb()),
				                  HtmlHelper.MaskReservedCharacters(m_Title,false));
		}
		#endregion
	}
}
