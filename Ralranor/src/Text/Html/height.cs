/*
 * Height attribute made of a number and a unit suffix from HtmlHelper.Convert(sizeTypes). The
 * default value is "100%", and new height(40, sizeTypes.Pixel) gives "40px".
 */
using System;

namespace Ralranor.Text.Html
{
	public class height: AttributeBase
	{
		#region properties

		public int Height
		{
			get
			{
				return m_height;
			}
			set
			{
				m_height = value;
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
		private int m_height = 100;

		public height()
			:this(100, sizeTypes.Percent)
		{
		}

		public height(int height)
			:this(height, sizeTypes.Percent)
		{
		}

		public height(int height, sizeTypes type)
		{
			m_height = height;
			m_type = type;

			AttributeName = "height";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// The value is rebuilt on each render, so later changes to Height or Type take effect.
			AttributeValue = m_height.ToString() + HtmlHelper.Convert(m_type);
			return GetAttribute();
		}
	}
}
