/*
 * Size attribute made of a number and an optional unit, defaulting to 1 with no unit. The default
 * renders the value "1", and new size(2, sizeTypes.Point) gives "2pt".
 */
using System;

namespace Ralranor.Text.Html
{
	public class size: AttributeBase
	{
		#region properties

		public int Size
		{
			get
			{
				return m_size;
			}
			set
			{
				m_size = value;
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


		private sizeTypes m_type = sizeTypes.None;
		private int m_size = 1;

		public size()
			:this(1, sizeTypes.None)
		{
		}

		public size(int size)
			:this(size, sizeTypes.None)
		{
		}

		public size(int size, sizeTypes type)
		{
			m_size = size;
			m_type = type;
			AttributeName = "size";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// The value is rebuilt on each render, so later changes to Size or Type take effect.
			AttributeValue = m_size.ToString() + HtmlHelper.Convert(m_type);
			return GetAttribute();
		}
	}
}
