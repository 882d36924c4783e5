/*
 * Models an HTML table cell tag. Its optional attributes are stored as fields and rendered into
 * the attribute string by ToHtml before the base class builds the tag: horizontal and vertical
 * alignment, width, height, column and row span, background color and a no-wrap flag. The
 * attribute-typed getters create a default attribute object on first read, so reading such a
 * property makes that attribute appear in the output. Fields that are never read or set stay null
 * and are left out.
 */
using System;
using System.Drawing;


namespace Ralranor.Text.Html
{
	/// <summary>
	/// &lt;TD&gt;-Tag für Tabellenzellen;
	/// </summary>
	public class TD : TagBase
	{
		public TD()
		{
			this.Name = "TD";
		}
		/// <summary>
		/// Stores the cell content in InLay, which ToString also returns.
		/// </summary>
		public TD(string InLay) : this()
		{
			this.InLay = InLay;
		}
		/// <summary>
		/// Copies only the formatting fields; InLay of the new cell stays unset.
		/// </summary>
		public TD(TD td) : this()
		{
			m_Alignment = td.m_Alignment;
			m_bgColor = td.m_bgColor;
			m_colspan = td.m_colspan;
			m_VAlignment = td.m_VAlignment;
			m_width = td.m_width;
			m_height = td.m_height;
			m_rowspan = td.m_rowspan;
			m_bNoRap = td.m_bNoRap;
		}
		public TD(Ralranor.Text.Html.align Alignment, Ralranor.Text.Html.valign VAlignment, Color bgColor, Ralranor.Text.Html.colspan ColSpan,
					 Ralranor.Text.Html.rowspan RowSpan, Ralranor.Text.Html.width Width, Ralranor.Text.Html.height Height, bool bNoRap) : this()
		{
			m_Alignment = Alignment;
			m_bgColor = bgColor;
			m_colspan = ColSpan;
			m_VAlignment = VAlignment;
			m_width = Width;
			m_height = Height;
			m_rowspan = RowSpan;
			m_bNoRap = bNoRap;
		}

		#region Properties

		/// <summary>
		/// Like the other attribute getters, this creates a default object on first read; valign
		/// defaults to baseline, so just reading this property adds a valign attribute with value
		/// baseline to the output.
		/// </summary>
		public Ralranor.Text.Html.valign valign
		{
			get {
						if(m_VAlignment == null)
						  m_VAlignment = new Ralranor.Text.Html.valign();
						return m_VAlignment;}
			set { m_VAlignment = value;}
		}
		public Ralranor.Text.Html.align align
		{
			get {
				if(m_Alignment == null)
						m_Alignment = new Ralranor.Text.Html.align();
						return m_Alignment;}
			set { m_Alignment = value;}
		}
		public Ralranor.Text.Html.width width
		{
			get {
				if(m_width == null)
					m_width = new Ralranor.Text.Html.width();
				return m_width;}
			set { m_width = value;}
		}
		public Color bgColor
		{
			get { return m_bgColor; }
			set { m_bgColor = value;}
		}
		public Ralranor.Text.Html.height height
		{
			get 
			{
				if(m_height == null)
					m_height = new Ralranor.Text.Html.height();
				return m_height;
			}
			set { m_height = value;}
		}
		public Ralranor.Text.Html.colspan colspan
		{
			get
			{
				if(m_colspan == null)
					m_colspan = new Ralranor.Text.Html.colspan();
				return m_colspan;
			}
			set {m_colspan = value;}
		}
		public rowspan rowspan
		{
			get
			{
				if(m_rowspan == null)
					m_rowspan = new Ralranor.Text.Html.rowspan();
				return m_rowspan;
			}
			set {m_rowspan = value;}
		}
		
		public bool NoRap
		{
			get{ return m_bNoRap;}
			set{ m_bNoRap = value;}
		}
		#endregion

		#region private members

		Ralranor.Text.Html.align m_Alignment;
		Ralranor.Text.Html.valign m_VAlignment;
		Ralranor.Text.Html.width m_width;
		Ralranor.Text.Html.height m_height;
		Ralranor.Text.Html.colspan m_colspan;
		Ralranor.Text.Html.rowspan m_rowspan;
		/// <summary>
		/// Transparent acts as the not-set marker: ToHtml writes no bgcolor attribute for it.
		/// </summary>
		Color m_bgColor = Color.Transparent;
		bool m_bNoRap;

		#endregion
		#region Ueberschriebene Methoden
		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// Each null attribute contributes nothing and the pieces are joined in this fixed
			// order; nowrap is added only when NoRap is true, and GetTag then uses the assembled
			// Attributes string.
			Attributes =	(m_Alignment == null ? "" : m_Alignment.ToHtml(configuration)) +
							        (m_VAlignment == null ? "" : m_VAlignment.ToHtml(configuration)) +
							        (m_width == null ? "" : m_width.ToHtml(configuration)) +
							        (!m_bNoRap ? "" : " nowrap ") +
							        (m_height == null ? "" : m_height.ToHtml(configuration)) +
							        (m_colspan == null ? "" : m_colspan.ToHtml(configuration)) +
							        (m_rowspan == null ? "" : m_rowspan.ToHtml(configuration)) +
							        (m_bgColor == Color.Transparent ? "" : " bgcolor=\"#" + HtmlHelper.Convert(m_bgColor) + "\" ");
			return GetTag();
		}

		public override string ToString()
		{
			return InLay;
		}
		#endregion

	}
}
