/*
 * Exception raised when a configuration binding section or its argument or property syntax is
 * invalid.
 */
using System;

namespace Ralranor.Infrastructure
{
  public class InvalidBindingException : ApplicationException
  {
    public InvalidBindingException(string message)
      : base(message)
    {
    }

    public InvalidBindingException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
