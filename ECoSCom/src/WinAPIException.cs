using System;

namespace ECoSCom
{
	/// <summary>
	/// Execption class for Win API exceptions.
	/// </summary>
	public class WinAPIException : Exception
	{
		/// <summary>
		/// The source argument is accepted but never stored.
		/// </summary>
		public WinAPIException(string message, string source)
			: base(message)
		{
		}

		public WinAPIException(string message, string source, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
