/*
 * Table rule options named after the HTML rules attribute values.
 */
namespace Ralranor.Text.Html {
	public enum ruleTypes {
		none = 0,
		groups = 1,
		rows = 2,
		cols = 3,
		all = 4
	}
}
