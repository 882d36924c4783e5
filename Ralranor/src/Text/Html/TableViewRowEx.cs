/*
 * Builds one table row with a single cell spanning two columns. The cell holds a list of lines,
 * each either plain colored text or one or two hyperlinks with optional leading text. Every public
 * Set method appends exactly one entry to each of ten parallel lists, so index i in any list
 * describes line i. ToHtml walks the lists by index and writes each line followed by a line break.
 * GetBackgroundColor picks the row background from a small fixed set of colors.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace Ralranor.Text.Html
{

	/// <summary>
	/// Erweiterung von TableViewRowBase.
	/// </summary>
	public class TableViewRowEx : TableViewRowBase
	{
		public TableViewRowEx(TableViewRowColors color)
		{
			m_BackgroundColor = color;
		}
		/// <summary>
		/// True selects the gray background, false the white one.
		/// </summary>
		public TableViewRowEx(bool bGrayTitleBackground) : this(bGrayTitleBackground ? TableViewRowColors.Gray
				                                                            				 : TableViewRowColors.White)
		{
		}
		#region Members

		/// <summary>
		/// The ten lists below are parallel: each Set call adds one entry to every list, and ToHtml
		/// reads them all with the same index.
		/// </summary>
		ArrayList m_Text;
		ArrayList m_Text2;
		ArrayList m_TextColor;
		ArrayList m_Bold;
		ArrayList m_FontSize;
		ArrayList m_HyperlinkValue;
		ArrayList m_HyperlinkValue2;
		ArrayList m_TextBeforeHyperlink;
		ArrayList m_HyperlinkBrackets;
		ArrayList m_Leerzeichen;

		#endregion

		#region Properties

		/// <summary>
		/// Created on first use, like the other list properties, so a row with no lines has empty
		/// lists and ToHtml writes an empty cell.
		/// </summary>
		ArrayList Text
		{
			get{
				  if(m_Text == null)
				  {
					  m_Text = new ArrayList();
					  return m_Text;
				  }
				  else
					  return m_Text;
			}
		}
		ArrayList Text2
		{
			get{
				  if(m_Text2 == null)
				  {
					  m_Text2 = new ArrayList();
					  return m_Text2;
				  }
				  else
					  return m_Text2;
			}
		}
		ArrayList TextColor
		{
			get{
				  if(m_TextColor == null)
				  {
					  m_TextColor = new ArrayList();
					  return m_TextColor;
				  }
				  else
					  return m_TextColor;
			}
		}
		ArrayList FontSize
		{
			get{
				  if(m_FontSize == null)
				  {
					  m_FontSize = new ArrayList();
					  return m_FontSize;
				  }
				  else
					  return m_FontSize;
			}
		}
		ArrayList HyperlinkValue
		{
			get{
				  if(m_HyperlinkValue == null)
				  {
					  m_HyperlinkValue = new ArrayList();
					  return m_HyperlinkValue;
				  }
				  else
					  return m_HyperlinkValue;
			}
		}
		ArrayList HyperlinkValue2
		{
			get{
				  if(m_HyperlinkValue2 == null)
				  {
					  m_HyperlinkValue2 = new ArrayList();
					  return m_HyperlinkValue2;
				  }
				  else
					  return m_HyperlinkValue2;
			}
		}
		ArrayList TextBeforeHyperlink
		{
			get{
				  if(m_TextBeforeHyperlink == null)
				  {
					  m_TextBeforeHyperlink = new ArrayList();
					  return m_TextBeforeHyperlink;
				  }
				  else
					  return m_TextBeforeHyperlink;
			}
		}
		ArrayList HyperlinkBrackets
		{
			get{
				  if(m_HyperlinkBrackets == null)
				  {
					  m_HyperlinkBrackets = new ArrayList();
					  return m_HyperlinkBrackets;
				  }
				  else
					  return m_HyperlinkBrackets;
			}
		}


		ArrayList Bold
		{
			get{
				  if(m_Bold == null)
				  {
					  m_Bold = new ArrayList();
					  return m_Bold;
				  }
				  else
					  return m_Bold;
			}
		}
		ArrayList Leerzeichen
		{
			get{
				  if(m_Leerzeichen == null)
				  {
					  m_Leerzeichen = new ArrayList();
					  return m_Leerzeichen;
				  }
				  else
					  return m_Leerzeichen;
			}
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			StringBuilder strBuilder = new StringBuilder();
			strBuilder.Append("<tr ");
			strBuilder.Append(String.Format("bgcolor=\"#{0}\">",GetBackgroundColor(m_BackgroundColor)));
			strBuilder.Append("<td align=\"left\" colspan=\"2\">");
			for(int i=0;i<Text.Count;i++)
			{
				// Defaults used when parsing below fails; parsing stops at the first failure, so
				// the values after it keep their defaults too.
				bool bold = false;
				bool useBrackets = true;
				uint fontSize = 2;
				try
				{
					// Values are parsed from their string form because HyperlinkBrackets holds a
					// bool from SetLine but a string such as "True" from the hyperlink methods,
					// and both parse the same way.
					bold = bool.Parse(Bold[i].ToString());
					useBrackets = bool.Parse(HyperlinkBrackets[i].ToString());
					fontSize = uint.Parse(FontSize[i].ToString());
				}
				catch{}
				string font = configuration.GetFontAttributes("Arial",(int)fontSize);
				// A line is a link when its HyperlinkValue is a non-empty string; SetLine stores
				// null there, so plain lines take the else branch.
				if(IsHyperlink(i))
				{
					// Plain text before the link is written in bold when requested, masked like
					// the other row text, followed by one non-breaking space.
					string textBeforeLink = TextBeforeHyperlink[i] as string;
					if(textBeforeLink != null)
					{
						strBuilder.Append(String.Format("{0}{1}{2}&nbsp;",bold ? "<b>" : "",HtmlHelper.MaskReservedCharacters(textBeforeLink,false),bold ? "</b>" : ""));
					}
					// Both the URL and the link text are masked; with useBrackets the text is
					// shown in escaped angle brackets, e.g. a link name Docs renders as
					// &lt;Docs&gt;.
					strBuilder.Append(String.Format("<a href=\"{0}\">",HtmlHelper.MaskReservedCharacters(HyperlinkValue[i] as string,false)));
					strBuilder.Append(String.Format("<font {0}>{1}{2}{3}{4}{5}",
						 font,bold ? "<b>" : "",useBrackets ? "&lt;" : "",
						 HtmlHelper.MaskReservedCharacters(Text[i] as string,false),
						 useBrackets ? "&gt;" : "",
						 bold ? "</b>" : ""));
					strBuilder.Append("</font></a>");
					if(HasSecondHyperlink(i))
					{
						// Only rows added by SetTwoHyperlinks reach this point, and they store a
						// uint here; e.g. leerzeichen 3 writes three &nbsp; between the two links.
						uint uiLeerzeichen = (uint)Leerzeichen[i];
						for(long l = 0;l<uiLeerzeichen;l++)
						{
							strBuilder.Append("&nbsp;");
						}
						strBuilder.Append(String.Format("<a href=\"{0}\">",HtmlHelper.MaskReservedCharacters(HyperlinkValue2[i] as string,false)));
						strBuilder.Append(String.Format("<font {0}>{1}{2}{3}{4}{5}",
							font,bold ? "<b>" : "",useBrackets ? "&lt;" : "",
							HtmlHelper.MaskReservedCharacters(Text2[i] as string,false),
							useBrackets ? "&gt;" : "",
							bold ? "</b>" : ""));
						strBuilder.Append("</font></a>");
					}
					strBuilder.Append("<br>");
				}
				else
				{
					// Only plain lines use TextColor, which the link branch ignores; with
					// Color.Empty the color part is an empty string.
					strBuilder.Append(String.Format("{0}<font {1} {2}>{3}</font>{4}",
						bold ? "<b>" : "",
						font,
						GetTextColorString((Color)TextColor[i]),
						HtmlHelper.MaskReservedCharacters(Text[i] as string,false),
						bold ? "</b>" : ""));
					strBuilder.Append("<br>");
				}	
			}
			strBuilder.Append("</td>");
			strBuilder.Append("</tr>");				
			return strBuilder.ToString();
		}

		TableViewRowColors m_BackgroundColor = TableViewRowColors.White;
		/// <summary>
		/// An out-of-range index is caught and reported as no link; HasSecondHyperlink does the
		/// same for the second link.
		/// </summary>
		bool IsHyperlink(int index)
		{
			try
			{
				if(HyperlinkValue[index] != null && HyperlinkValue[index].ToString().Length > 0)
					return true;
			}
			catch{}
			return false;
		}
		bool HasSecondHyperlink(int index)
		{
			try
			{
				if(HyperlinkValue2[index] != null && HyperlinkValue2[index].ToString().Length > 0)
					return true;
			}
			catch{}
			return false;
		}

		/// <summary>
		/// Any enum value not listed falls back to the same code as White.
		/// </summary>
		string GetBackgroundColor(TableViewRowColors color)
		{
			switch(color)
			{
			  case TableViewRowColors.Gray:
				  return "CCCCCC";
			  case TableViewRowColors.Red:
				  return "FF9999";
			  case TableViewRowColors.White:
				  return "FFFFFF";
			  case TableViewRowColors.Green:
				  return "009000";
			}
			return "FFFFFF";
		}
		/// <summary>
		/// Builds the attribute from the RGB bytes as two-digit uppercase hex and drops alpha; e.g.
		/// Color.FromArgb(255, 0, 128) gives color = "#FF0080", and Color.Empty yields an empty
		/// string.
		/// </summary>
		string GetTextColorString(Color color)
		{
			string colorText = string.Empty;
			if(color != Color.Empty)
			{
				string text = string.Format("{0}{1}{2}",
					color.R.ToString("X2"),
					color.G.ToString("X2"),
					color.B.ToString("X2"));
				colorText = string.Format("color = \"#{0}\"",text);
			}
			return colorText;
		}
		#endregion

		#region public Methods
		/// <summary>
		/// These overloads default the font size to 2 and the color to Color.Empty, which writes no
		/// color attribute.
		/// </summary>
		public void SetLine(string text, bool bold)
		{
			SetLine(text,bold,2);
		}
		public void SetLine(string text, bool bold, Color textColor)
		{
			SetLine(text,bold,2,textColor);
		}
		public void SetLine(string text, bool bold, uint fontSize)
		{
			SetLine(text,bold,fontSize,Color.Empty);
		}
		public void SetLine(string text, bool bold, uint fontSize, Color textColor)
		{
			TextColor.Add(textColor);
			Text.Add(text);
			Text2.Add(null);
			Bold.Add(bold);
			FontSize.Add(fontSize);
			HyperlinkValue.Add(null);
			HyperlinkValue2.Add(null);
			TextBeforeHyperlink.Add(null);
			HyperlinkBrackets.Add(false);
			Leerzeichen.Add(0);
		}

		/// <summary>
		/// Puts the second link in Text2 and HyperlinkValue2 and the count of spaces between the
		/// links in Leerzeichen; the text color is left empty.
		/// </summary>
		public void SetTwoHyperlinks(string hyperlinkName1, string hyperlinkValue1, string hyperlinkName2, string hyperlinkValue2,uint leerzeichen,uint fontSize, bool bold, bool useBrackets)
		{
			TextColor.Add(Color.Empty);
			Text.Add(hyperlinkName1);
			Bold.Add(bold);
			FontSize.Add(fontSize);
			HyperlinkValue.Add(hyperlinkValue1);
			TextBeforeHyperlink.Add(null);
			HyperlinkBrackets.Add(useBrackets.ToString());
			Leerzeichen.Add(leerzeichen);

			Text2.Add(hyperlinkName2);
			HyperlinkValue2.Add(hyperlinkValue2);
		}
		public void SetHyperlink(string hyperlinkName, string hyperlinkValue, uint fontSize,bool bold, bool useBrackets)
		{
			TextColor.Add(Color.Empty);
			Text.Add(hyperlinkName);
			Text2.Add(null);
			Bold.Add(bold);
			FontSize.Add(fontSize);
			HyperlinkValue.Add(hyperlinkValue);
			HyperlinkValue2.Add(null);
			TextBeforeHyperlink.Add(null);
			HyperlinkBrackets.Add(useBrackets.ToString());
			Leerzeichen.Add(0);
		}
		/// <summary>
		/// Brackets default to true.
		/// </summary>
		public void SetHyperlink(string hyperlinkName, string hyperlinkValue, uint fontSize,bool bold)
		{
			this.SetHyperlink(hyperlinkName,hyperlinkValue,fontSize,bold,true);
		}
		/// <summary>
		/// text is stored as the plain prefix that ToHtml writes before the link.
		/// </summary>
		public void SetLineWithHyperlink(string text, string hyperlinkName, string hyperlinkValue, uint fontSize,bool bold, bool useBrackets)
		{

			TextColor.Add(Color.Empty);
			Text.Add(hyperlinkName);
			Text2.Add(null);
			Bold.Add(bold);
			FontSize.Add(fontSize);
			HyperlinkValue.Add(hyperlinkValue);
			HyperlinkValue2.Add(null);
			TextBeforeHyperlink.Add(text);
			HyperlinkBrackets.Add(useBrackets.ToString());
			Leerzeichen.Add(0);
		}
		/// <summary>
		/// Brackets default to true.
		/// </summary>
		public void SetLineWithHyperlink(string text, string hyperlinkName, string hyperlinkValue, uint fontSize, bool bold)
		{
			SetLineWithHyperlink(text,hyperlinkName,hyperlinkValue,fontSize,bold,true);
		}
		#endregion
	
	}
}
