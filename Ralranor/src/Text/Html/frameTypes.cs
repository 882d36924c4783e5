/*
 * Table frame options named after HTML frame values. Void is capitalised because void is a C#
 * keyword.
 */
namespace Ralranor.Text.Html {
	public enum frameTypes {
		Void = 0,
		above = 1,
		below = 2,
		hsides = 3,
		lhs = 4,
		rhs = 5,
		vsides = 6,
		box = 7,
		border = 8
	}
}
