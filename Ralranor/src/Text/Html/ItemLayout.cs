/*
 * Holds an item's font, text color, background color and alignment. The defaults are no font,
 * black text, a light blue background and the enum's default alignment. Each longer constructor
 * calls a shorter one and then sets one more value, so any value not passed keeps its field
 * default.
 */
using System.Drawing;

namespace Ralranor.Text.Html
{
	public class ItemLayout
	{
		#region Variables

		private TextAlignment	m_Alignment;
		private Font			m_Font;
		private Color			m_BackgroundColor = Color.LightBlue;
		private Color			m_ForeColor = Color.Black;

		#endregion


		#region Construction

		public ItemLayout()
		{
		}

		public ItemLayout(Font font)
		{
			Font = font;
		}

		public ItemLayout(Font font, Color foreColor)
			:this(font)
		{
			ForeColor = foreColor;
		}

		public ItemLayout(Font font, Color foreColor, Color backgroundColor)
			:this(font, foreColor)
		{
			BackgroundColor = backgroundColor;
		}

		public ItemLayout(Font font, Color foreColor, Color backgroundColor, TextAlignment alignment)
			:this(font, foreColor, backgroundColor)
		{
			Alignment = alignment;
		}


		/// <summary>
		/// null selects the Font overloads, because Color is a struct and cannot be null. The same
		/// holds where ItemLayout(TextAlignment) chains to ItemLayout(Font, TextAlignment).
		/// </summary>
		public ItemLayout(Color foreColor)
			:this(null, foreColor)
		{
		}

		public ItemLayout(Color foreColor, Color backgroundColor)
			:this(null, foreColor, backgroundColor)
		{
		}

		public ItemLayout(Color foreColor, Color backgroundColor, TextAlignment alignment)
			:this(null, foreColor, backgroundColor, alignment)
		{
		}


		public ItemLayout(Font font, TextAlignment alignment)
			:this(font)
		{
			Alignment = alignment;
		}

		public ItemLayout(TextAlignment alignment)
			:this(null, alignment)
		{
			Alignment = alignment;
		}

		#endregion


		#region Properties

		public Font Font
		{
			get
			{
				return m_Font;
			}
			set
			{
				m_Font = value;
			}
		}

		public Color ForeColor
		{
			get
			{
				return m_ForeColor;
			}
			set
			{
				m_ForeColor = value;
			}
		}

		public Color BackgroundColor
		{
			get
			{
				return m_BackgroundColor;
			}
			set
			{
				m_BackgroundColor = value;
			}
		}

		public TextAlignment Alignment
		{
			get
			{
				return m_Alignment;
			}
			set
			{
				m_Alignment = value;
			}
		}

		#endregion
	}
}
