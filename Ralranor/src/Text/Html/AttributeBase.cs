namespace Ralranor.Text.Html
{
	/// <summary>
	/// Basis der Attributklassen (align, width, ...): ToHtml setzt AttributeValue und liefert
	/// GetAttribute().
	/// </summary>
	public abstract class AttributeBase
	{
		#region Variables

		private string		m_AttributeName;
		private string		m_AttributeValue;

		#endregion


		#region Properties

		protected string AttributeName
		{
			get
			{
				return m_AttributeName;
			}
			set
			{
				m_AttributeName = value;
			}
		}

		protected string AttributeValue
		{
			get
			{
				return m_AttributeValue;
			}
			set
			{
				m_AttributeValue = value;
			}
		}

		#endregion


		#region Helper

		/// <summary>
		/// A space on each side, so the attributes of a tag can simply be joined, as the tags do
		/// with " bgcolor=\"#...\" ".
		/// </summary>
		protected string GetAttribute()
		{
			return(string.Format(" {0}=\"{1}\" ", AttributeName, AttributeValue));
		}

		#endregion


		public abstract string ToHtml(IHtmlBuilderConfiguration configuration);
	}
}
