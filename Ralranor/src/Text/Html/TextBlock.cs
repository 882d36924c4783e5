/*
 * Renders a block of text as HTML. ToHtml masks reserved characters, wraps the text for any
 * alignment other than left, applies font and color, and can enclose the result in a paragraph.
 * Font, colors and alignment all live in one ItemLayout, created on first access with black text,
 * transparent background and left alignment.
 */
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class TextBlock : HtmlBase
	{
		public ItemLayout Layout
		{
			get
			{
				if(m_Layout == null)
					m_Layout = new ItemLayout(null,Color.Black,Color.Transparent,Ralranor.Text.Html.TextAlignment.left);
				return m_Layout;
			}
			set
			{
				// A null value is ignored, so Layout is never null once read.
				if(value != null)
					m_Layout = value;
			}
		}
		public bool Paragraph
		{
			get
			{
				return m_bParagraph;
			}
			set
			{
				m_bParagraph = value;
			}
		}
		public Font Font
		{
			get{ return Layout.Font;}
			set{ Layout.Font = value;}
		}
		public Color TextColor
		{
			get{ return Layout.ForeColor;}
			set{ Layout.ForeColor = value;}
		}
		public Color BackgroundColor
		{
			get{ return Layout.BackgroundColor;}
			set{ Layout.BackgroundColor = value;}
		}
		public Ralranor.Text.Html.TextAlignment TextAlignment
		{
			get{ return Layout.Alignment;}
			set{ Layout.Alignment = value;}
		}
		public string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				// Null is ignored, so Text is at least the empty string.
				if(value != null)
					m_Text = value;
			}
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			string result = HtmlHelper.MaskReservedCharacters(Text,false);
			if(TextAlignment != TextAlignment.left)
			{
				result = HtmlHelper.Alignment(result,TextAlignment);
			}
			result = HtmlHelper.Font(configuration,this.Font,TextColor,result,false);
			// A transparent background gets plain colored text; any other background gets the
			// variant that also takes the alignment.
			if(BackgroundColor == Color.Transparent)
			{
				result =  Ralranor.Text.Html.HtmlHelper.ColoredText(result,TextColor,false);
			}
			else
			{
				result = Ralranor.Text.Html.HtmlHelper.ColoredTextColoredBackground(result,TextColor,BackgroundColor,TextAlignment,false);
			}
			if(Paragraph)
				return "<p>" + result + "</p>";
			else
				return result;
		}

		private string m_Text = "";
		private bool m_bParagraph;
		private ItemLayout m_Layout;
		public TextBlock()
		{
		}
	}
}
