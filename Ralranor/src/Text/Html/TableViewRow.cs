/*
 * One row of a TableView: either a single bold cell spanning two columns, or a narrow bold title
 * cell beside a text cell. Without a background argument, a row is red text on FF9999. With
 * grayBackground, it is black text on CCCCCC or on a transparent background. An explicit
 * background color gives black text.
 */
using System;
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class TableViewRow: TableViewRowBase
	{
		#region Variables

		private string		m_Title;
		private string		m_Text;
		private Color		m_TextColor;
		private Color		m_BackgroundColor;
		private int			m_TextSize;

		#endregion


		public TableViewRow(string text)
		{
			m_Title = null;
			m_Text = text;
			m_BackgroundColor = Color.FromArgb(255, 153, 153);
			m_TextColor = (Color.Red);
			m_TextSize = 2;
		}

		public TableViewRow(string text, bool grayBackground)
		{
			m_Title = null;
			m_Text = text;
			if (grayBackground)
			{
				m_BackgroundColor = Color.FromArgb(204, 204, 204);
			}
			else
			{
				// Transparent has RGB 255, 255, 255 and HtmlHelper.Convert drops alpha, so this
				// renders as bgcolor="#FFFFFF".
				m_BackgroundColor = Color.Transparent;
			}
			m_TextColor = (Color.Black);
			m_TextSize = 2;
		}

		public TableViewRow(string title, string text)
		{
			m_Title = title;
			m_Text = text;
			m_BackgroundColor = Color.FromArgb(255, 153, 153);
			m_TextColor = Color.Red;
			m_TextSize = 2;
		}

		public TableViewRow(string title, string text, bool grayBackground)
		{
			m_Title = title;
			m_Text = text;
			if (grayBackground)
			{
				m_BackgroundColor = Color.FromArgb(204, 204, 204);
			}
			else
			{
				m_BackgroundColor = Color.Transparent;
			}
			m_TextColor = Color.Black;
			m_TextSize = 2;
		}

		public TableViewRow(string title, string text, Color backgroundColor)
			:this(title, text, backgroundColor, 2)
		{
		}

		public TableViewRow(string title, string text, Color backgroundColor, int textSize)
		{
			m_Title = title;
			m_Text = text;
			m_BackgroundColor = backgroundColor;
			m_TextColor = Color.Black;
			m_TextSize = textSize;
		}
		
		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// A null title selects the spanning layout, which uses m_TextSize. The titled layout
			// uses fixed size 1 for the title and size 2 for the text, so textSize only affects
			// untitled rows.
			if (m_Title == null)
			{
				return String.Format("<tr bgcolor=\"#{0}\"><td bgcolor=\"#{0}\" align=\"left\" colspan=\"2\"><font {1}><b>{2}</b></font></td></tr>", HtmlHelper.Convert(m_BackgroundColor), configuration.GetFontAttributes("Arial", m_TextSize, m_TextColor.ToArgb()), HtmlHelper.MaskReservedCharacters(m_Text, false));
			}
			else
			{
				return String.Format("<tr bgcolor=\"#{0}\"><td align=\"left\" width=\"150px\"><font {1}><b>{2}</b></font></td><td bgcolor=\"#{0}\"><font {3}>{4}</font></td></tr>", HtmlHelper.Convert(m_BackgroundColor), configuration.GetFontAttributes("Arial", 1, m_TextColor.ToArgb()), HtmlHelper.MaskReservedCharacters(m_Title, false), configuration.GetFontAttributes("Arial", 2, m_TextColor.ToArgb()), HtmlHelper.MaskReservedCharacters(m_Text, false));
			}
		}

		public static TableViewRow Empty
		{
			get
			{
				// An empty title is not null, so Empty renders the two-cell layout with blank
				// cells.
				return new TableViewRow("", "", false);
			}
		}
	}
}
