/*
 * Paragraph tag whose only attribute is an optional alignment; its text is held in InLay.
 */
namespace Ralranor.Text.Html
{
	// paragraph element
	public class P: TagBase
	{
		#region variables

		private align	m_Alignment;

		#endregion


		#region properties

		/// <summary>
		/// Reading align creates a default alignment, which ToHtml emits from then on.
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

		#endregion


		#region construction

		public P(string InLay)
		{
			this.InLay = InLay;
			Name = "p";
		}
		
		public P()
			:this("")
		{
		}

		public P(align Alignment)
			:this()
		{
			m_Alignment = Alignment;
		}

		#endregion

		#region Overwritten Methods

		/// <summary>
		/// The opening tag, InLay and the closing tag, as TagBase.GetTag writes them.
		/// </summary>
		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// The field is tested rather than the property, so an alignment never set or read
			// stays out of the tag. Attributes is then an empty string, not null.
			Attributes = (m_Alignment == null? "" : align.ToHtml(configuration));
			return GetTag();
		}

		#endregion
	}
}
