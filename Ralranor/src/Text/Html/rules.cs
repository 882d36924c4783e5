/*
 * Rules attribute for a table, defaulting to ruleTypes.none, which renders as the value NONE. The
 * uppercase enum name is set as the value before GetAttribute writes it.
 */
using System;

namespace Ralranor.Text.Html
{
	public class rules: AttributeBase
	{
		#region properties

		public ruleTypes Rule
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


		private ruleTypes m_type;

		public rules()
			:this(ruleTypes.none)
		{
		}

		public rules(ruleTypes type)
		{
			m_type = type;
			AttributeName = "rules";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			AttributeValue = HtmlHelper.Convert(m_type);
			return GetAttribute();
		}
	}
}
