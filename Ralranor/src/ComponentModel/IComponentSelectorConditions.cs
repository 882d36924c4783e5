using Ralranor.Infrastructure;


namespace Ralranor.ComponentModel
{
  /// <summary>
  /// Defines an interface to define the semantic of <see cref="IComponentSelector{TComponent,TConditionArgument}"/>.
  /// </summary>
  /// <typeparam name="TComponent">The type of the components which should be selected.</typeparam>
  /// <typeparam name="TConditionArgument">The type of the condition argument.</typeparam>
  public interface IComponentSelectorConditions<TComponent, TConditionArgument> where TComponent : class
  {
    /// <summary>
    /// Checks the conditions to find the components for which the given argument is verified in the <paramref name="check"/> delegate.
    /// </summary>
    /// <param name="check">The delegate which checks for the condition.</param>
    /// <returns>Returns itself.</returns>
    /// <remarks>Use this method rarely since it can break the design.</remarks>
    IComponentSelectorConditions<TComponent, TConditionArgument> For(F<TConditionArgument, bool> check);

    /// <summary>
    /// Checks the conditions to find the components for which the given argument is not verified in the <paramref name="check"/> delegate.
    /// </summary>
    /// <param name="check">The delegate which checks for the condition.</param>
    /// <returns>Returns itself.</returns>
    /// <remarks>Use this method rarely since it can break the design.</remarks>
    IComponentSelectorConditions<TComponent, TConditionArgument> NotFor(F<TConditionArgument, bool> check);

    /// <summary>
    /// The condition is not applied to the components.
    /// </summary>
    /// <returns>Returns itself.</returns>
    IComponentSelectorConditions<TComponent, TConditionArgument> ForAll();

    /// <summary>
    /// The negated condition is not applied to the components.
    /// </summary>
    /// <returns>Returns itself.</returns>
    IComponentSelectorConditions<TComponent, TConditionArgument> NotForAll();

    /// <summary>
    /// Moves the last registered or selected component to the first position of the registered component queue.
    /// </summary>
    /// <returns>Itself.</returns>
    IComponentSelectorConditions<TComponent, TConditionArgument> MoveFirst();

    /// <summary>
    /// Moves the last registered or selected component to the last position of the registered component queue.
    /// </summary>
    /// <returns>Itself.</returns>
    IComponentSelectorConditions<TComponent, TConditionArgument> MoveLast();
  }
}
