using System;
using Ralranor.Infrastructure;


namespace Ralranor
{
  /// <summary>
  /// This attribute describes any type; In most cases it is used for skins and applications.
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
  public sealed class DescriptionAttribute : Attribute
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="T:DescriptionAttribute"/> class.
    /// </summary>
    /// <param name="description">The description.</param>
    /// <exception cref="T:ArgumentNullException">If <paramref name="description"/> is null.</exception>
    public DescriptionAttribute(string description)
    {
      // A null description throws here, so Description is never null.
      Ensure.ArgumentNotNull(description, "description");
      Description = description;
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>The description.</value>
    public string Description { get; private set; }
  }
}
