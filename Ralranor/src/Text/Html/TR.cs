/*
 * Models an HTML table row tag with optional horizontal and vertical alignment and a background
 * color, which ToHtml renders into the attribute string. As in TD, reading align or valign creates
 * a default attribute object that is then written.
 */
using System;
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class TR : TagBase
	{
		public Ralranor.Text.Html.valign valign
		{
			get {
				if(m_VAlignment == null)
					m_VAlignment = new Ralranor.Text.Html.valign();
				return m_VAlignment;
			}
			set { m_VAlignment = value;}
		}
		public Ralranor.Text.Html.align align
		{
			get
			{
				if(m_Alignment == null)
					m_Alignment = new Ralranor.Text.Html.align();
				return m_Alignment;
			}
			set { m_Alignment = value;}
		}
		public Color bgColor
		{
			get { return m_bgColor; }
			set { m_bgColor = value;}
		}
		#region private members
		Ralranor.Text.Html.align m_Alignment;
		Ralranor.Text.Html.valign m_VAlignment;
		/// <summary>
		/// Transparent means no bgcolor attribute is written.
		/// </summary>
		Color m_bgColor = Color.Transparent;
		#endregion
		public TR()
		{
			this.Name = "TR";
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			Attributes =	(m_Alignment == null ? "" : m_Alignment.ToHtml(configuration)) +
							        (m_VAlignment == null ? "" : m_VAlignment.ToHtml(configuration)) +
				             (m_bgColor == Color.Transparent ? "" : " bgcolor=\"#" + HtmlHelper.Convert(m_bgColor) + "\" ");
			return GetTag();
		}
	}
}
