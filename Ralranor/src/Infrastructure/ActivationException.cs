/*
 * Raised by DynamicActivator and ConstantActivator when a type, constructor, argument or property
 * can't be resolved, or when the result doesn't fit the requested type.
 */
using System;

namespace Ralranor.Infrastructure
{
	/// <summary>Fehler beim Laden von Objekten.</summary>
	public class ActivationException : ApplicationException
	{
		#region Constructor

		public ActivationException(string message)
			: base(message)
		{
		}

		public ActivationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		#endregion
	}
}
