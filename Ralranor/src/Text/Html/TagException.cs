/*
 * Exception type for tag errors in the HTML namespace; it passes the message, the source and an
 * optional inner exception to its base.
 */
using Ralranor.ExceptionBase;

namespace Ralranor.Text.Html
{
	public class TagException : RalranorException
	{
		// Konstruktoren
		public TagException( string message, string source )
			: base( message, source )
		{
		}
		public TagException( string message, string source, System.Exception innerException )
			: base( message, source, innerException )
		{
		}
	}
}
