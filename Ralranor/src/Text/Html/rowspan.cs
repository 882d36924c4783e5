using System;

namespace Ralranor.Text.Html
{
	public class rowspan: width
	{
		/// <summary>
		/// This property hides the base Type with a getter only, so the unit cannot be set through
		/// a rowspan reference.
		/// </summary>
		new public sizeTypes Type
		{
			get
			{
				return base.Type;
			}
		}

		public rowspan()
		{
			// is the same as width but we must override the attribute name
			AttributeName = "rowspan";

			// The unit is fixed to None so the value renders as a plain count.
			base.Type = sizeTypes.None;
			// A width of 20 or more is reset to 1, so a default inherited width becomes a span of
			// one.
			if (Width >= 20)
			{
				Width = 1;
			}
		}

		public rowspan(int size)
			:this()
		{
			Width = size;
		}
	}
}
