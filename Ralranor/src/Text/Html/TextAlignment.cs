/*
 * Member names follow the HTML align values, and only Char is capitalised.
 */
namespace Ralranor.Text.Html {
	public enum TextAlignment {
		left = 0,
		right = 1,
		justify = 2,
		center = 3,
		Char = 4
	}
}
