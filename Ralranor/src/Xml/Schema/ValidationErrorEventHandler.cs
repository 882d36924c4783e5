/*
 * Signature for handlers that receive a validation error and its sender.
 */
namespace Ralranor.Xml.Schema {
	public delegate void ValidationErrorEventHandler(object sender, ValidationErrorEventArgs args);
}
