/*
 * Abstract base with no members of its own; TableView accepts its subclasses as rows.
 */
using Ralranor.Text.Html;

namespace Ralranor.Text.Html
{
	public abstract class TableViewRowBase: HtmlBase
	{
	}
}
