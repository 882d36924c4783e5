/*
 * Base for elements written as one tag with no closing tag. Subclasses set Name and Attributes,
 * and GetTag writes the uppercased name followed by the attribute text.
 */
using System;

namespace Ralranor.Text.Html
{
	public abstract class SingleTagBase: HtmlBase
	{
		#region Variables

		private string		m_Name = "div";
		private string		m_Attributes;

		#endregion


		#region Properties

		protected string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				// Null or empty names throw, so Name keeps its previous value, which starts as
				// "div".
				if (value == null)
				{
					throw new TagException("Member Name darf nicht null gesetzt werden.", "SingleTagBase.GetTag");
				}
				if (value.Length <= 0)
				{
					throw new TagException("Member Name darf nicht unbenannt(leer) gesetzt werden.", "SingleTagBase.GetTag");
				}
				m_Name = value;
			}
		}

		protected string Attributes
		{
			get
			{
				return m_Attributes;
			}
			set
			{
				m_Attributes = value;
			}
		}

		#endregion


		protected SingleTagBase()
		{
		}


		#region Helper

		protected string GetTag()
		{
			if (Name == null)
			{
				throw new TagException("Member Name darf nicht null sein.", "SingleTagBase.GetTag");
			}
			if (Name.Length <= 0)
			{
				throw new TagException("Member Name darf nicht unbenannt(leer) sein.", "SingleTagBase.GetTag");
			}
			// Null attributes give a bare tag such as <HR>. Any other string, even an empty one,
			// goes between the name and a trailing space, so "" gives <HR  >.
			if (Attributes == null)
			{
				return(string.Format("<{0}>", Name.ToUpper()));
			}
			else
			{
				return(string.Format("<{0} {1} >", Name.ToUpper(), Attributes));
			}
		}

		#endregion
	}
}
