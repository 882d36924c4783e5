using System;

namespace Ralranor.Text.Html
{
	public class border: AttributeBase
	{
		#region properties

		public int Border
		{
			get
			{
				return m_border;
			}
			set
			{
				m_border = value;
			}
		}

		#endregion


		// 1 is what a bare border attribute stands for in HTML.
		private int m_border = 1;

		public border()
		{
			AttributeName = "border";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// A plain pixel count, written without a unit.
			AttributeValue = m_border.ToString();
			return GetAttribute();
		}
	}
}
