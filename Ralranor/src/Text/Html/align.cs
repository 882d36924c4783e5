/*
 * HTML align attribute whose value is the lowercased name of a TextAlignment member.
 */
using System;

namespace Ralranor.Text.Html
{
	public class align : AttributeBase
	{
		/// <summary>
		/// Without an argument the alignment is left.
		/// </summary>
		public align()
		{
			this.AttributeName = "align";
		}
		#region Properties
		public TextAlignment Alignment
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
		private TextAlignment m_Alignment = TextAlignment.left;

		#region Ueberschriebene Methoden
		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// Recomputed on each call, so a change to Alignment shows at the next ToHtml; left
			// gives align="left" framed by spaces.
			this.AttributeValue = m_Alignment.ToString().ToLower();
			return GetAttribute();
		}
		#endregion
	}
}
