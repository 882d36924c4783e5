using System;

namespace Ralranor.Text.Html
{
	public class colspan: width
	{
		new public sizeTypes Type
		{
			get
			{
				return base.Type;
			}
		}

		public colspan()
		{
			// is the same as width but we must override the attribute name
			AttributeName = "colspan";

			base.Type = sizeTypes.None;
			if (Width >= 20)
			{
				Width = 1;
			}
		}

		public colspan(int size)
			:this()
		{
			Width = size;
		}
	}
}
