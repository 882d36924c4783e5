using System;

namespace Ralranor.Text.Html
{
	public class cellspacing: AttributeBase
	{
		#region properties

		public int Cellspacing
		{
			get
			{
				return m_cellspacing;
			}
			set
			{
				m_cellspacing = value;
			}
		}

		#endregion


		// 1 and 2 are the HTML defaults of cellpadding and cellspacing.
		private int m_cellspacing = 2;

		public cellspacing()
		{
			AttributeName = "cellspacing";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// A plain pixel count, written without a unit.
			AttributeValue = m_cellspacing.ToString();
			return GetAttribute();
		}
	}
}
