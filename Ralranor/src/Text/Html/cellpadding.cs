using System;

namespace Ralranor.Text.Html
{
	public class cellpadding: AttributeBase
	{
		#region properties

		public int Cellpadding
		{
			get
			{
				return m_cellpadding;
			}
			set
			{
				m_cellpadding = value;
			}
		}

		#endregion


		// 1 and 2 are the HTML defaults of cellpadding and cellspacing.
		private int m_cellpadding = 1;

		public cellpadding()
		{
			AttributeName = "cellpadding";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// A plain pixel count, written without a unit.
			AttributeValue = m_cellpadding.ToString();
			return GetAttribute();
		}
	}
}
