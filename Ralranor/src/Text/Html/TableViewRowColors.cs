/*
 * Colour choices for table view rows, numbered 0 to 3.
 */
namespace Ralranor.Text.Html {
	public enum TableViewRowColors {
		Gray = 0,
		White = 1,
		Red = 2,
		Green = 3
	}
}
