/*
 * Colour choices for hyperlinks, with Default as a fourth option.
 */
namespace Ralranor.Text.Html {
	public enum HyperlinkColors {
		Black = 0,
		Red = 1,
		Blue = 2,
		Default = 3
	}
}
