/*
 * Builds a horizontal rule tag. The optional align, size and width attribute objects and the
 * noshade flag are rendered into the attribute text. SingleTagBase.GetTag then writes it as one
 * uppercase tag with no closing tag.
 */
namespace Ralranor.Text.Html
{
	public class HR: SingleTagBase
	{
		#region Variables

		private bool	m_bNoShade;
		private align	m_Alignment;
		private width	m_width;
		private size	m_size;

		#endregion


		#region Properties

		/// <summary>
		/// Reading this property creates a default align, and ToHtml emits it from then on. The
		/// width and size properties behave the same way.
		/// </summary>
		public align align
		{
			get
			{
				if(m_Alignment == null)
				{
					m_Alignment = new align();
				}
				return m_Alignment;
			}
			set
			{
				m_Alignment = value;
			}
		}

		public width width
		{
			get
			{
				if(m_width == null)
				{
					m_width = new width();
				}
				return m_width;
			}
			set
			{
				m_width = value;
			}
		}

		public size size
		{
			get
			{
				if(m_size == null)
				{
					m_size = new size();
				}
				return m_size;
			}
			set
			{
				m_size = value;
			}
		}

		public bool NoShade
		{
			get
			{
				return m_bNoShade;
			}
			set
			{
				m_bNoShade = value;
			}
		}

		#endregion


		public HR()
		{
			Name = "hr";
		}

		public HR(align Alignment, width Width, size Size, bool bNoShade)
			:this()
		{
			m_Alignment = Alignment;
			m_width = Width;
			m_size = Size;
			m_bNoShade = bNoShade;
		}

		#region Other Methods

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// The fields are tested instead of the properties, so attributes that were never set
			// are left out rather than created with defaults. Attributes is never null here, so
			// with nothing set the tag is "<HR  >".
			Attributes = (m_Alignment==null?"":this.align.ToHtml(configuration)) +
				(m_size==null?"":this.size.ToHtml(configuration)) +
				(m_width==null?"":this.width.ToHtml(configuration)) +
				(NoShade?" noshade ":"");
			return GetTag();
		}

		#endregion
	}
}
