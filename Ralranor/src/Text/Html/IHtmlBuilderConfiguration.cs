/*
 * Returns attribute strings for a font, optionally with a text colour, and for the body.
 */
namespace Ralranor.Text.Html {
	public interface IHtmlBuilderConfiguration {
		string GetFontAttributes(string font, int size);

		string GetFontAttributes(string font, int size, int textColor);

		string GetBodyAttributes();
	}
}
