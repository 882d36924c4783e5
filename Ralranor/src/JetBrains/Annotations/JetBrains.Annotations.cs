/*
 * Declares marker attributes with no behavior of their own; AttributeUsage limits each to methods,
 * parameters or classes. Only the controller attribute holds data, an optional string passed to
 * its constructor. Two derive from PathReferenceAttribute instead of Attribute directly.
 */
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcControllerAttribute : Attribute
  {
    /// <summary>
    /// Stays null when the parameterless constructor is used; only the string constructor sets it.
    /// </summary>
    private string _AnonymousProperty;

    /// <summary>
    /// There is no setter, so the value is fixed once the attribute is constructed.
    /// </summary>
    [UsedImplicitly]
    public string AnonymousProperty { get { return _AnonymousProperty; } }

    public AspMvcControllerAttribute() { }

    public AspMvcControllerAttribute(string anonymousProperty)
    {
      _AnonymousProperty = anonymousProperty;
    }
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcMasterAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcModelTypeAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute { }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public sealed class AspMvcSupressViewErrorAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcTemplateAttribute : Attribute { }

  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcViewAttribute : PathReferenceAttribute { }

  /// <summary>
  /// Inherited = true lets the mark also apply to overrides of a marked method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
  public sealed class RazorSectionAttribute : Attribute { }
}
