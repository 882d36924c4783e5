/*
 * One list entry, rendered as colored text with an optional font and an optional surrounding
 * paragraph.
 */
using System.Text;
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class ListItem: HtmlBase
	{
		#region Variables

		private string		m_Text = "";
		private Color		m_TextColor = Color.Black;
		private Font		m_Font;
		private bool		m_Paragraph;

		#endregion


		public ListItem(string text)
		{
			this.Text = text;
		}

		public ListItem(string text, Color textColor)
			:this(text)
		{
			this.TextColor = textColor;
		}

		public ListItem(string text, Color textColor, Font font)
			:this(text, textColor)
		{
			Font = font;
		}

		#region Properties

		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				// Null is ignored, so Text keeps its earlier value and is never null.
				if (value != null)
				{
					m_Text = value;
				}
			}
		}

		public Color TextColor
		{
			get
			{
				return m_TextColor;
			}
			set
			{
				m_TextColor = value;
			}
		}

		public Font Font
		{
			get
			{
				return m_Font;
			}
			set
			{
				m_Font = value;
			}
		}

		public bool Paragraph
		{
			get
			{
				return m_Paragraph;
			}
			set
			{
				m_Paragraph = value;
			}
		}

		#endregion


		#region Overwritten Methods

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			StringBuilder sb = new StringBuilder();


			if (Paragraph)
			{
				sb.Append("<p>");
			}
			// With a font, the configuration supplies the font attributes; without one, only the
			// color is written and the configuration is unused. The text is masked here and
			// masking is turned off inside the helper, so entities are not masked twice.
			if (Font != null)
			{
				sb.Append(HtmlHelper.Font(configuration, Font, TextColor, HtmlHelper.MaskReservedCharacters(Text, false), false));
			}
			else
			{
				sb.Append(HtmlHelper.ColoredText(HtmlHelper.MaskReservedCharacters(Text, false), TextColor, false));
			}
			if (Paragraph)
			{
				sb.Append("</p>");
			}


			return sb.ToString();
		}

		#endregion
	}
}
