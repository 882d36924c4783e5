/*
 * HTML width attribute, written as the number followed by the unit text that HtmlHelper.Convert
 * gives for the size type; colspan reuses it with its own name and type None.
 */
using System;

namespace Ralranor.Text.Html
{
	public class width: AttributeBase
	{
		#region properties

		public int Width
		{
			get
			{
				return m_width;
			}
			set
			{
				m_width = value;
			}
		}

		public sizeTypes Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		#endregion


		private sizeTypes m_type = sizeTypes.Percent;
		private int m_width = 100;

		/// <summary>
		/// Width defaults to 100 percent, as height does.
		/// </summary>
		public width()
		{
			AttributeName = "width";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// Rebuilt on each call from the current Width and Type.
			AttributeValue = m_width.ToString() + HtmlHelper.Convert(m_type);
			return GetAttribute();
		}
	}
}
