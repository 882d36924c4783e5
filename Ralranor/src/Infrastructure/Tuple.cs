/*
 * Mutable tuples of two to four components, each arity extending the smaller one, plus a
 * collection of pairs with list-style search and conversion helpers built on the collection's item
 * list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ralranor.Infrastructure
{
  
  public class Tuple<T1, T2>
  {
    public Tuple()
    {
    }

    public Tuple(T1 component1, T2 component2)
    {
      Component1 = component1;
      Component2 = component2;
    }

    public T1 Component1
    {
      get;
      set;
    }

    public T2 Component2
    {
      get;
      set;
    }

  }

  /// <summary>
  /// Deriving from the pair type lets a triple or quadruple be stored wherever a pair is expected,
  /// including in Tuples.
  /// </summary>
  public class Tuple<T1, T2, T3> : Tuple<T1, T2>
  {
    public Tuple(T1 component1, T2 component2, T3 component3) : base(component1, component2)
    {
      Component3 = component3;
    }

    public T3 Component3
    {
      get;
      set;
    }
  }

  public class Tuple<T1, T2, T3, T4> : Tuple<T1, T2, T3>
  {
    public Tuple(T1 component1, T2 component2, T3 component3, T4 component4) : base(component1, component2, component3)
    {
      Component4 = component4;
    }

    public T4 Component4
    {
      get;
      set;
    }
  }

  public class Tuples<T1, T2> : Collection<Tuple<T1, T2>>
  {
    public Tuples()
    {
    }

    public Tuples(IList<Tuple<T1, T2>> list) : base(list)
    {
    }

    /// <summary>
    /// Wraps the two components in a new pair before adding.
    /// </summary>
    public void Add(T1 component1, T2 component2)
    {
      base.Add(new Tuple<T1,T2>(component1, component2));
    }

    /// <summary>
    /// Adds items one at a time; a null sequence throws NullReferenceException when enumerated.
    /// </summary>
    public void AddRange(IEnumerable<Tuple<T1,T2>> tuples)
    {
      foreach (var tuple in tuples)
      {
        base.Add(tuple);
      }
    }

    public List<TOutput> ConvertAll<TOutput>(Converter<Tuple<T1,T2>, TOutput> converter)
    {
      Ensure.ArgumentNotNull(converter, "converter");
      var outputCollection = new List<TOutput>();
      foreach (Tuple<T1,T2> tuple in Items)
      {
        outputCollection.Add(converter(tuple));
      }
      return outputCollection;
    }

    /// <summary>
    /// Returns the first match in list order, or null when none matches or the collection is empty.
    /// </summary>
    public Tuple<T1, T2> Find(Predicate<Tuple<T1,T2>> predicate)
    {
      foreach (var tuple in Items)
      {
        if (predicate(tuple))
        {
          return tuple;
        }
      }
      return null;
    }

    /// <summary>
    /// The result is a new collection holding the same tuple objects, not copies.
    /// </summary>
    public Tuples<T1,T2> FindAll(Predicate<Tuple<T1,T2>> predicate)
    {
      var matchCollection = new Tuples<T1,T2>();
      foreach (Tuple<T1,T2> tuple in Items)
      {
        if (predicate(tuple))
        {
          matchCollection.Add(tuple);
        }
      }
      return matchCollection;
    }

    /// <summary>
    /// Returns the zero-based position of the first match, or -1.
    /// </summary>
    public int FindIndex(Predicate<Tuple<T1,T2>> predicate)
    {
      for (int i = 0; i < Items.Count; ++i)
      {
        if (predicate(Items[i]))
        {
          return i;
        }
      }
      return -1;
    }

    public void ForEach(A<Tuple<T1,T2>> action)
    {
      foreach(Tuple<T1,T2> tuple in Items)
      {
        action(tuple);
      }
    }
  }
}
