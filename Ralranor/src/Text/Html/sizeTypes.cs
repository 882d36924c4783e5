/*
 * Units for a size value: pixel, percent, point, or none.
 */
namespace Ralranor.Text.Html {
	public enum sizeTypes {
		Pixel = 0,
		Percent = 1,
		Point = 2,
		None = 3
	}
}
