namespace Ralranor.Text.Html
{
	/// <summary>
	/// Basis aller HTML-Bausteine: jeder Baustein liefert seinen HTML-Text selbst.
	/// </summary>
	public abstract class HtmlBase
	{
		public abstract string ToHtml(IHtmlBuilderConfiguration configuration);
	}
}
