namespace Ralranor.Text.Html
{
	/// <summary>
	/// Tag mit Inhalt und schließendem Tag; SingleTagBase ist derselbe Tag ohne Inhalt und ohne
	/// schließenden Tag.
	/// </summary>
	public abstract class TagBase: SingleTagBase
	{
		#region Variables

		private string		m_InLay;

		#endregion


		#region Properties

		public string InLay
		{
			get
			{
				return m_InLay;
			}
			set
			{
				m_InLay = value;
			}
		}

		#endregion


		protected TagBase()
		{
		}


		#region Helper

		/// <summary>
		/// Opening tag as SingleTagBase writes it, then InLay, then the closing tag.
		/// </summary>
		protected new string GetTag()
		{
			return(string.Format("{0}{1}</{2}>", base.GetTag(), InLay, Name.ToUpper()));
		}

		#endregion
	}
}
