/*
 * Represents the valign attribute of a table tag, written as the lowercase name of the alignment
 * enum value.
 */
using System;

namespace Ralranor.Text.Html
{
	public class valign : AttributeBase
	{
		public valign() : this(TextVAlignment.baseline)
		{
		}
		public valign(TextVAlignment Alignment)
		{
			m_Alignment = Alignment;
			this.AttributeName = "valign";
		}
		#region Properties
		public TextVAlignment Alignment
		{
			get
			{
				return m_Alignment;
			}
			set
			{
				m_Alignment = value;
			}
		}
		#endregion
		private TextVAlignment m_Alignment = TextVAlignment.baseline;

		#region Ueberschriebene Methoden
		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// Refreshed on every call, e.g. TextVAlignment.baseline becomes "baseline".
			this.AttributeValue = m_Alignment.ToString().ToLower();
			return GetAttribute();
		}
		#endregion
	}
}
