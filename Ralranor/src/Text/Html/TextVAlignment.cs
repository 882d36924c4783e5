/*
 * Vertical alignment values named after the HTML valign keywords.
 */
namespace Ralranor.Text.Html {
	public enum TextVAlignment {
		top = 0,
		middle = 1,
		bottom = 2,
		baseline = 3
	}
}
