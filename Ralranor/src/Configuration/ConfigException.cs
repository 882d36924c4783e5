/*
 * Configuration error type that passes message, source and optional inner exception unchanged to
 * the library's base exception.
 */
using System;
using Ralranor.ExceptionBase;

namespace Ralranor.Configuration
{
  public class ConfigException : RalranorException
  {
    public ConfigException(string message, string source)
      : base(message, source)
    { }

    public ConfigException(string message, string source, Exception innerException)
      : base(message, source, innerException)
    { }
  }
}
