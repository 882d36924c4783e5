/*
 * Frame attribute for a table, defaulting to frameTypes.border. ToHtml sets the value to the
 * uppercase enum name, such as BORDER, and AttributeBase.GetAttribute writes it.
 */
using System;

namespace Ralranor.Text.Html
{
	public class frame: AttributeBase
	{
		#region properties

		public frameTypes Frame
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


		private frameTypes m_type = frameTypes.border;

		public frame()
			:this(frameTypes.border)
		{
		}

		public frame(frameTypes type)
		{
			m_type = type;
			AttributeName = "frame";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			AttributeValue = HtmlHelper.Convert(m_type);
			return GetAttribute();
		}
	}
}
