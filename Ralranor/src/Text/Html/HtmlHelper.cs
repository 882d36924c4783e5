/*
 * Static helpers that turn text plus colors, fonts and alignments into HTML fragments, and mask
 * characters that HTML reserves or that are written as entities. Overloads without a
 * maskReservedCharacters flag forward with true, and background overloads without an alignment
 * forward with TextAlignment.left, so the full overloads hold the logic. Colors are written as six
 * hex digits through Convert(Color).
 */
using System;
using System.Drawing;
using System.Text;

namespace Ralranor.Text.Html
{
	public class HtmlHelper
	{
		#region helper constants

		private const string MaskedAnd					= "&amp;";
		private const string MaskedEszett				= "&szlig;";
		private const string MaskedDoubleQuote			= "&quot;";
		private const string MaskedLess					= "&lt;";
		private const string MaskedGreater				= "&gt;";
		private const string MaskedGermanSmallAe		= "&auml;";
		private const string MaskedGermanSmallOe		= "&ouml;";
		private const string MaskedGermanSmallUe		= "&uuml;";
		private const string MaskedGermanBigAe			= "&Auml;";
		private const string MaskedGermanBigOe			= "&Ouml;";
		private const string MaskedGermanBigUe			= "&Uuml;";
		private const string MaskedEuroSign				= "&#8364;";

		#endregion


		#region Public Methods

		#region ---colored text---

		public static string Font(IHtmlBuilderConfiguration configuration, Font font, Color textColor, string inlineText)
		{
			return Font(configuration, font, textColor, inlineText, true);
		}

		/// <summary>
		/// With no font, only a color attribute is written and configuration is not used. With a
		/// font, the configuration builds the attributes from the name, the size truncated to int
		/// and the ARGB value, so a 10.5 point font passes 10.
		/// </summary>
		public static string Font(IHtmlBuilderConfiguration configuration, Font font, Color textColor, string inlineText, bool maskReservedCharacters)
		{
			StringBuilder sb = new StringBuilder();

			if (font == null)
			{
				sb.AppendFormat(null, "<font color=\"#{0}\">{1}</font>", Convert(textColor), (maskReservedCharacters? MaskReservedCharacters(inlineText, false) : inlineText));
			}
			else
			{
				// Bold opens before italic and closes after it, giving <b><i><font
				// ...>text</font></i></b>, so the tags nest properly.
				if ((font.Style & FontStyle.Bold) != 0)
				{
					sb.Append("<b>");
				}
				if ((font.Style & FontStyle.Italic) != 0)
				{
					sb.Append("<i>");
				}

				sb.AppendFormat(null, "<font {0}>{1}</font>", configuration.GetFontAttributes(font.Name, (int)font.Size, textColor.ToArgb()), (maskReservedCharacters? MaskReservedCharacters(inlineText, false) : inlineText));

				if ((font.Style & FontStyle.Italic) != 0)
				{
					sb.Append("</i>");
				}
				if ((font.Style & FontStyle.Bold) != 0)
				{
					sb.Append("</b>");
				}
			}
			return sb.ToString();
		}

		public static string ColoredText(string text, Color color)
		{
			return ColoredText(text, color, true);
		}

		/// <summary>
		/// Callers that have already masked the text pass false, so an entity such as &amp;amp; is
		/// not masked a second time.
		/// </summary>
		public static string ColoredText(string text, Color color, bool maskReservedCharacters)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat(null, "<font color=\"#{0}\">{1}</font>", Convert(color), (maskReservedCharacters? MaskReservedCharacters(text, false) : text));

			return sb.ToString();
		}

		#endregion


		#region --- backgrounds ---

		public static string TextColoredBackground(string text, Color bgColor, TextAlignment alignment)
		{
			return TextColoredBackground(text, bgColor, alignment, true);
		}

		public static string TextColoredBackground(string text, Color bgColor, TextAlignment alignment, bool maskReservedCharacters)
		{
			StringBuilder sb = new StringBuilder();

			// The text sits in a full-width one-cell table that carries the background color. The
			// div alignment is the enum member's name, so TextAlignment.left gives align="left".
			sb.AppendFormat(null, "<table width=\"100%\" bgcolor=\"#{0}\"><tr><td><div align=\"{1}\">{2}</div></td></tr></table>", Convert(bgColor), alignment.ToString(), (maskReservedCharacters? MaskReservedCharacters(text, false) : text));

			return sb.ToString();
		}

		public static string TextColoredBackground(string text, Color bgColor)
		{
			return TextColoredBackground(text, bgColor, true);
		}

		public static string TextColoredBackground(string text, Color bgColor, bool maskReservedCharacters)
		{
			return TextColoredBackground(text, bgColor, TextAlignment.left, maskReservedCharacters);
		}

		public static string ColoredTextColoredBackground(string text, Color textColor, Color bgColor, TextAlignment alignment)
		{
			return ColoredTextColoredBackground(text, textColor, bgColor, alignment, true);
		}

		public static string ColoredTextColoredBackground(string text, Color textColor, Color bgColor, TextAlignment alignment, bool maskReservedCharacters)
		{
			StringBuilder sb = new StringBuilder();

			// ColoredText does the masking, so the flag is passed on to it instead of masking
			// here.
			sb.AppendFormat(null, "<table width=\"100%\" bgcolor=\"#{0}\"><tr><td><div align=\"{1}\">{2}</div></td></tr></table>", Convert(bgColor), alignment.ToString(), ColoredText(text, textColor, maskReservedCharacters));

			return sb.ToString();
		}

		public static string ColoredTextColoredBackground(string text, Color textColor, Color bgColor)
		{
			return ColoredTextColoredBackground(text, textColor, bgColor, true);
		}

		public static string ColoredTextColoredBackground(string text, Color textColor, Color bgColor, bool maskReservedCharacters)
		{
			return ColoredTextColoredBackground(text, textColor, bgColor, TextAlignment.left, maskReservedCharacters);
		}

		#endregion


		public static string Alignment(string text, TextAlignment align)
		{
			// This helper never masks, so the text must already be valid HTML.
			return String.Format("<div align=\"{0}\">{1}</div>", align.ToString(), text);
		}

		#region encoding masking and so on

		public static string MaskReservedCharacters(string text, bool removeNewLines)
		{
			text = text == null? "" : text;
			// Ampersands go first; otherwise the & of each entity inserted below would be masked
			// again, turning &lt; into &amp;lt;.
			text = text.Replace("&", MaskedAnd);
			int i = 0;
			int j;
			// Each pass replaces one ß with an entity that contains no ß, so the loop ends once
			// none are left.
			while ((j = text.IndexOf('ß', i)) >= 0)
			{
				if (text[j] == '\u00DF')
				{
					text = text.Remove(j, 1).Insert(j, MaskedEszett);
					i += MaskedEszett.Length;
				}
				else
				{
					i++;
				}
			}
			// \r\n and \n\r are replaced before a single \n, so one Windows line break yields one
			// <br>, not two. A lone \r and each tab become a space whatever removeNewLines is, and
			// NUL characters are dropped.
			return  text.Replace("\"", MaskedDoubleQuote)
				.Replace("<", MaskedLess)
				.Replace(">", MaskedGreater)
				.Replace("ä", MaskedGermanSmallAe)
				.Replace("ö", MaskedGermanSmallOe)
				.Replace("ü", MaskedGermanSmallUe)
				.Replace("Ä", MaskedGermanBigAe)
				.Replace("Ö", MaskedGermanBigOe)
				.Replace("Ü", MaskedGermanBigUe)
				.Replace("€", MaskedEuroSign)
				.Replace("\r\n", removeNewLines? " " : "<br>").Replace("\n\r", removeNewLines? " " : "<br>").Replace("\n", removeNewLines? " " : "<br>").Replace("\r", " ").Replace("\t", " ").Replace("\0", "");
		}

		/// <summary>
		/// The enum member name in upper case, so ruleTypes.none gives "NONE".
		/// </summary>
		public static string Convert(ruleTypes rtype)
		{
			return rtype.ToString().ToUpper();
		}

		public static string Convert(frameTypes ftype)
		{
			return ftype.ToString().ToUpper();
		}

		/// <summary>
		/// Unit suffix appended to a number. Any other value, such as None, adds nothing.
		/// </summary>
		public static string Convert(sizeTypes stype)
		{
			switch(stype)
			{
				case sizeTypes.Percent: return "%";
				case sizeTypes.Pixel: return "px";
				case sizeTypes.Point: return "pt";
				default: return "";
			}
		}

		public static string Convert(Color color)
		{
			// Alpha is dropped. Color.Red gives FF0000, and Color.Transparent, whose RGB parts are
			// all 255, gives FFFFFF.
			return NumberToHex(color.R) + NumberToHex(color.G) + NumberToHex(color.B);
		}

		private static string NumberToHex(int num)
		{
			// higher 4 bits
			int high = num >> 4;
			// lower 4 bits
			int low = num & 0x0f;

			// Color parts are bytes, so both halves lie in 0 to 15; 153 splits into 9 and 9 and
			// gives "99".
			return NumberToHexChar(high) + NumberToHexChar(low);
		}

		private static string NumberToHexChar(int num)
		{
			switch(num)
			{
				case 0: case 1: case 2: case 3: case 4: 
				case 5: case 6: case 7: case 8: case 9:
					return num.ToString();
				case 10:
					return "A";
				case 11:
					return "B";
				case 12:
					return "C";
				case 13:
					return "D";
				case 14:
					return "E";
				case 15:
					return "F";
				default:
					return "0";
			}
		}

		#endregion

		#endregion
	}
}
