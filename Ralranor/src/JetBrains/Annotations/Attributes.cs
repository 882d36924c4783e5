using System;

namespace JetBrains.Annotations
{
  /// <summary>
  /// Marks a symbol that is used without a visible reference, for example through reflection.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public sealed class UsedImplicitlyAttribute : Attribute
  {
  }

  /// <summary>
  /// Marks a string parameter that takes the name of a parameter of the calling method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
  public sealed class InvokerParameterNameAttribute : Attribute
  {
  }

  /// <summary>
  /// Marks a parameter or property that holds a path to a file or folder.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
  public class PathReferenceAttribute : Attribute
  {
  }
}
