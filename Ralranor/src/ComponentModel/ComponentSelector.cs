/*
 * Keeps an ordered list of registered components, each either a fixed instance or a factory
 * delegate, wrapped in a private pool that also holds positive and negative condition predicates.
 * Register or a Select call sets the current pool, and the fluent For, NotFor, ForAll, NotForAll,
 * MoveFirst and MoveLast calls then act on that current pool. Find and FindAll walk the list in
 * order and return components whose pool has at least one positive condition true for the argument
 * and no negative condition true. Factory-backed entries are invoked anew each time a component is
 * returned.
 */
using System;
using System.Collections.Generic;
using Ralranor.Infrastructure;

namespace Ralranor.ComponentModel
{
  public class ComponentSelector<TComponent, TConditionArgument> : IComponentSelector<TComponent, TConditionArgument>,
    IComponentSelectorConditions<TComponent, TConditionArgument>
    where TComponent : class
  {
    #region members

    /// <summary>
    /// Registration order, changed only by MoveFirst and MoveLast, decides which match Find returns
    /// first.
    /// </summary>
    private readonly List<ComponentPool> _components = new List<ComponentPool>();
    /// <summary>
    /// Target of the fluent condition calls; null until the first Register and again after the last
    /// pool is removed.
    /// </summary>
    private ComponentPool _selectedComponent;

    #endregion

    #region IComponentSelector members

    public IComponentSelectorConditions<TComponent, TConditionArgument> Register(TComponent component)
    {
      Ensure.ArgumentNotNull(component, "component");
      // Registering an equal component again reuses its pool, so no duplicate entry is added and
      // its existing conditions stay.
      ComponentPool pool = this.GetComponent(component);
      if (pool == null)
      {
        pool = new ComponentPool(component);
        _components.Add(pool);
      }
      _selectedComponent = pool;
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> Register(F<TComponent> componentCreator)
    {
      Ensure.ArgumentNotNull(componentCreator, "componentCreator");
      // Delegates compare equal when they have the same target and method, so re-registering the
      // same factory reuses its pool.
      ComponentPool pool = this.GetComponent(componentCreator);
      if (pool == null)
      {
        pool = new ComponentPool(componentCreator);
        _components.Add(pool);
      }
      _selectedComponent = pool;
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> Select(TComponent component)
    {
      Ensure.ArgumentNotNull(component, "component");
      // An unregistered component yields null here, which SelectComponent rejects with an
      // InvalidOperationException.
      SelectComponent(GetComponent(component));
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> Select(F<TComponent> componentCreator)
    {
      Ensure.ArgumentNotNull(componentCreator, "componentCreator");
      SelectComponent(GetComponent(componentCreator));
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> SelectFirst()
    {
      // Throws InvalidOperationException when nothing is registered.
      SelectComponent(GetFirstComponent());
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> SelectLast()
    {
      SelectComponent(GetLastComponent());
      return this;
    }

    public void Remove(TComponent component)
    {
      Ensure.ArgumentNotNull(component, "component");
      // The fresh pool is only a lookup key: CheckComponentIsRegistered and List.Remove match it
      // through the overridden Equals, not by reference.
      ComponentPool pool = new ComponentPool(component);
      CheckComponentIsRegistered(pool);
      _components.Remove(pool);
      // Selection moves to the last remaining pool even when the removed one was not the selected
      // one.
      _selectedComponent = (_components.Count > 0) ? GetLastComponent() : null;
    }

    public void Remove(F<TComponent> componentCreator)
    {
      Ensure.ArgumentNotNull(componentCreator, "componentCreator");
      ComponentPool pool = new ComponentPool(componentCreator);
      CheckComponentIsRegistered(pool);
      _components.Remove(pool);
      _selectedComponent = (_components.Count > 0) ? GetLastComponent() : null;
    }

    #endregion

    #region methods

    public TComponent Get()
    {
      // Throws if nothing is selected; for a factory entry the delegate runs on every call.
      return GetSelectedComponent().GetComponent();
    }

    public IEnumerable<TComponent> GetAll()
    {
      // Lazy: factories run while enumerating, and changing the registrations during enumeration
      // makes the list enumerator throw.
      foreach (ComponentPool pool in _components)
        yield return pool.Component ?? pool.ComponentCreator();
    }

    public TComponent Find(TConditionArgument argument)
    {
      Ensure.ArgumentNotNull(argument, "argument");
      foreach (ComponentPool pool in _components)
      {
        // Predicates within each list are ORed, and a pool with no positive conditions never
        // matches; for example For(a => a > 0).NotFor(a => a == 5) matches 3 but not 5 or -1.
        if (pool.PositiveConditions.Exists(t => t(argument)) &&
            !pool.NegativeConditions.Exists(t => t(argument)))
          return pool.Component ?? pool.ComponentCreator();
      }
      return null;
    }

    public IList<TComponent> FindAll(TConditionArgument argument)
    {
      Ensure.ArgumentNotNull(argument, "argument");
      List<TComponent> foundComponents = new List<TComponent>();
      foreach (ComponentPool pool in _components)
      {
        if (pool.PositiveConditions.Exists(t => t(argument)) &&
            !pool.NegativeConditions.Exists(t => t(argument)))
          foundComponents.Add(pool.Component ?? pool.ComponentCreator());
      }
      // Callers get null, not an empty list, when nothing matches.
      return (foundComponents.Count > 0) ? foundComponents : null;
    }

    #endregion

    #region IComponentSelectorConditions members

    public IComponentSelectorConditions<TComponent, TConditionArgument> For(F<TConditionArgument, bool> check)
    {
      Ensure.ArgumentNotNull(check, "check");
      // Repeated For calls add alternatives, any one of which is enough for a match.
      GetSelectedComponent().PositiveConditions.Add(check);
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> NotFor(F<TConditionArgument, bool> check)
    {
      Ensure.ArgumentNotNull(check, "check");
      // One true negative condition excludes the pool regardless of its positive conditions.
      GetSelectedComponent().NegativeConditions.Add(check);
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> ForAll()
    {
      // Clearing first also drops earlier NotFor conditions, so the pool then matches every
      // argument.
      RemoveAllConditions(GetSelectedComponent());
      GetSelectedComponent().PositiveConditions.Add(t => true);
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> NotForAll()
    {
      // With no positive condition left, the pool is skipped by Find and FindAll but stays
      // registered and selectable.
      RemoveAllConditions(GetSelectedComponent());
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> MoveFirst()
    {
      ComponentPool pool = GetSelectedComponent();
      // == is reference equality here; the selected pool is always the instance held in the list,
      // so its index is found.
      _components.RemoveAt(_components.FindIndex(0, comp => comp == pool));
      _components.Insert(0, pool);
      return this;
    }

    public IComponentSelectorConditions<TComponent, TConditionArgument> MoveLast()
    {
      ComponentPool pool = GetSelectedComponent();
      _components.RemoveAt(_components.FindIndex(0, comp => comp == pool));
      _components.Add(pool);
      return this;
    }

    #endregion

    #region working methods

    private void RemoveAllConditions(ComponentPool component)
    {
      component.PositiveConditions.Clear();
      component.NegativeConditions.Clear();
    }

    private ComponentPool GetFirstComponent()
    {
      // Find with an always-true predicate returns the first element, or null on an empty list,
      // which becomes an exception.
      ComponentPool component = _components.Find(t => true);
      if (component == null)
        throw new InvalidOperationException("Es wurde noch keine Komponente registriert");
      return component;
    }

    private ComponentPool GetLastComponent()
    {
      ComponentPool component = _components.FindLast(t => true);
      if (component == null)
        throw new InvalidOperationException("Es wurde noch keine Komponente registriert");
      return component;
    }

    private ComponentPool GetSelectedComponent()
    {
      if (_selectedComponent == null)
        throw new InvalidOperationException("Es wurde noch keine Komponente registriert");
      return _selectedComponent;
    }

    /// <summary>
    /// Matches through the pool's Equals, so an equal but distinct component instance finds the
    /// same pool.
    /// </summary>
    private ComponentPool GetComponent(TComponent component) 
    {
      return _components.Find(c => c.Equals(new ComponentPool(component))); 
    }

    private ComponentPool GetComponent(F<TComponent> component)
    {
      return _components.Find(c => c.Equals(new ComponentPool(component)));
    }

    private void SelectComponent(ComponentPool component)
    {
      CheckComponentIsRegistered(component);
      _selectedComponent = component;
    }

    private void CheckComponentIsRegistered(ComponentPool component)
    {
      // Contains uses the overridden Equals; a null pool is never in the list, so an unfound
      // lookup fails here.
      if (!_components.Contains(component))
        throw new InvalidOperationException("Der Komponente ist nicht registriert");
    }

    private void CheckComponentIsNotRegistered(ComponentPool component)
    {
      if (_components.Contains(component))
        throw new InvalidOperationException("Die Komponente ist bereits registriert");
    }

    #endregion

    #region ComponentPool

    /// <summary>
    /// Holds either a fixed component or a factory, plus the condition lists that Find and FindAll
    /// evaluate.
    /// </summary>
    private class ComponentPool
    {
      public ComponentPool(TComponent component) : this()
      { Component = component; }
      public ComponentPool(F<TComponent> componentCreator) : this()
      { ComponentCreator = componentCreator; }
      private ComponentPool()
      {
        PositiveConditions = new List<F<TConditionArgument, bool>>();
        NegativeConditions = new List<F<TConditionArgument, bool>>();
      }

      public TComponent Component { get; private set; }
      public F<TComponent> ComponentCreator { get; private set; }

      public List<F<TConditionArgument, bool>> PositiveConditions { get; private set; }
      public List<F<TConditionArgument, bool>> NegativeConditions { get; private set; }

      public override int GetHashCode()
      {
        // Combines whichever member is set; with only a component whose hash is 7 the result is 0
        // * 29 + 7 = 7.
        int hash = 0;
        if (Component != null)
          hash = hash * 29 + Component.GetHashCode();
        if (ComponentCreator != null)
          hash = hash * 29 + ComponentCreator.GetHashCode();
        return hash;
      }

      public override bool Equals(object obj)
      {
        if (obj == null)
          return false;
        ComponentPool pool = obj as ComponentPool;
        if (pool == null)
          return false;
        // Equality follows the other pool's kind: its factory when it has no component, otherwise
        // its component, each compared through its own Equals.
        if (pool.Component == null)
          return pool.ComponentCreator.Equals(ComponentCreator);
        return pool.Component.Equals(Component);
      }

      public TComponent GetComponent()
      {
        // A factory entry produces its component only when asked, on each call.
        return (Component != null) ? Component : ComponentCreator();
      }
    }

    #endregion
  }
}
