using Ralranor.Infrastructure;


namespace Ralranor.ComponentModel
{
  /// <summary>
  /// Defines an interface for a generic selection mechanism. The common use
  /// case is the implementation of a certain algorithm depending on the <see cref="IComponentSelectorConditions{TComponent,TConditionArgument}"/>. However
  /// you are free to introduce your own components and conditions.
  /// </summary>
  /// <typeparam name="TComponent">The type of the components which should be selected.</typeparam>
  /// <typeparam name="TConditionArgument">The type of the condition argument.</typeparam>
  public interface IComponentSelector<TComponent, TConditionArgument> : IComponentSelectorConditions<TComponent, TConditionArgument> where TComponent : class
  {
    /// <summary>
    /// Registers the given component in the <see cref="IComponentSelector{TComponent,TConditionArgument}"/> with the current condition.
    /// </summary>
    /// <param name="component">The component.</param>
    IComponentSelectorConditions<TComponent, TConditionArgument> Register(TComponent component);

    /// <summary>
    /// Registers the given component in the <see cref="IComponentSelector{TComponent,TConditionArgument}"/> with the current condition.
    /// </summary>
    /// <param name="componentCreator">The component creator which is called when the component should get registered.</param>
    IComponentSelectorConditions<TComponent, TConditionArgument> Register(F<TComponent> componentCreator);

    /// <summary>
    /// Selects the component with the given condition.
    /// </summary>
    IComponentSelectorConditions<TComponent, TConditionArgument> Select(TComponent component);

    /// <summary>
    /// Selects the component with the given condition.
    /// </summary>
    IComponentSelectorConditions<TComponent, TConditionArgument> Select(Ralranor.Infrastructure.F<TComponent> componentCreator);

    /// <summary>
    /// Selects the first registered component.
    /// </summary>
    IComponentSelectorConditions<TComponent, TConditionArgument> SelectFirst();

    /// <summary>
    /// Selects the last registered component.
    /// </summary>
    IComponentSelectorConditions<TComponent, TConditionArgument> SelectLast();

    /// <summary>
    /// Removes the component with the given instance or type from the selection with the given condition.
    /// </summary>
    void Remove(TComponent component);

    /// <summary>
    /// Removes the component with the given instance or type from the selection with the given condition.
    /// </summary>
    void Remove(F<TComponent> componentCreator);

    /// <summary>
    /// Gets the component matching the last condition.
    /// </summary>
    /// <returns>The component or null if no matching component is found.</returns>
    TComponent Get();

    /// <summary>
    /// Gets all components or null if no matching component was found.
    /// </summary>
    System.Collections.Generic.IEnumerable<TComponent> GetAll();

    /// <summary>
    /// Finds the component fulfilling all conditions.
    /// </summary>
    /// <param name="argument">The given condition argument.</param>
    /// <returns>The component fullfilling the condition.</returns>
    /// <remarks>Use this method rarely since it can break the design.</remarks>
    TComponent Find(TConditionArgument argument);
  }
}
