/*
 * Table tag with optional attributes for alignment, cell padding, cell spacing, width, border,
 * background color, rules and frame. Each attribute object sits in a field that stays null until
 * it is set or read. ToHtml joins only the attributes present into the text the base class writes
 * into the tag.
 */
using System;
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class TABLE: TagBase
	{
		#region variables

		/// <summary>
		/// Transparent means no background color; any other value is written as a bgcolor
		/// attribute.
		/// </summary>
		private Color			m_bgColor = Color.Transparent;
		private align			m_Alignment;
		private cellpadding		m_cellpadding;
		private cellspacing		m_cellspacing;
		private width			m_width;
		private border			m_border;
		private rules			m_rules;
		private frame			m_frame;
		#endregion


		#region properties

		/// <summary>
		/// Every attribute property here except bgColor creates a default object when read, and
		/// ToHtml then emits it. Code that only inspects a value therefore adds the attribute.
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

		public cellpadding cellpadding
		{
			get
			{
				if(m_cellpadding == null)
				{
					m_cellpadding = new cellpadding();
				}
				return m_cellpadding;
			}
			set
			{
				m_cellpadding = value;
			}
		}

		public cellspacing cellspacing
		{
			get
			{
				if(m_cellspacing == null)
				{
					m_cellspacing = new cellspacing();
				}
				return m_cellspacing;
			}
			set
			{
				m_cellspacing = value;
			}
		}

		public border border
		{
			get
			{
				if(m_border == null)
				{
					m_border = new border();
				}
				return m_border;
			}
			set
			{
				m_border = value;
			}
		}

		public Color bgColor
		{
			get
			{
				return m_bgColor;
			}
			set
			{
				m_bgColor = value;
			}
		}

		public rules rules
		{
			get
			{
				if(m_rules == null)
				{
					m_rules = new rules();
				}
				return m_rules;
			}
			set
			{
				m_rules = value;
			}
		}

		public frame frame
		{
			get
			{
				if(m_frame == null)
				{
					m_frame = new frame();
				}
				return m_frame;
			}
			set
			{
				m_frame = value;
			}
		}

		#endregion


		public TABLE()
		{
			Name = "TABLE";
		}

		/// <summary>
		/// Null arguments leave the matching attributes out. bgColor must be Color.Transparent to
		/// omit the background.
		/// </summary>
		public TABLE(align Alignment, width Width, border Border, Color bgColor, cellpadding CellPadding, cellspacing CellSpacing, rules Rules, frame Frame)
			:this()
		{
			m_Alignment = Alignment;
			m_width = Width;
			m_border = Border;
			m_bgColor = bgColor;
			m_cellpadding = CellPadding;
			m_cellspacing = CellSpacing;
			m_rules = Rules;
			m_frame = Frame;
		}

		public override string ToHtml(IHtmlBuilderConfiguration configuration)
		{
			// Fields are read directly so that rendering creates no defaults. Attributes appear in
			// this fixed order, and a background of Color.FromArgb(255, 153, 153) adds
			// bgcolor="#FF9999".
			Attributes = (m_Alignment==null?"":m_Alignment.ToHtml(configuration)) +
				(m_cellpadding==null?"":m_cellpadding.ToHtml(configuration)) +
				(m_cellspacing==null?"":m_cellspacing.ToHtml(configuration)) +
				(m_width==null?"":m_width.ToHtml(configuration)) +
				(m_border==null?"":m_border.ToHtml(configuration)) +
				(m_bgColor==Color.Transparent?"":" bgcolor=\"#" + HtmlHelper.Convert(m_bgColor) + "\" ") +
				(m_rules==null?"":m_rules.ToHtml(configuration)) +
				(m_frame==null?"":m_frame.ToHtml(configuration));
			return GetTag();
		}
	}
}
