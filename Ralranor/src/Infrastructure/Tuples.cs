/*
 * Typed collections of three- and four-element tuples built on Collection<T>, adding
 * component-wise Add, bulk adding, and List<T>-style search and iteration helpers. The helpers
 * walk the protected Items list in index order. Each add goes through the base Add, so a subclass
 * that overrides the insertion hooks sees every tuple.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ralranor.Infrastructure
{
    public class Tuples<T1, T2, T3> : Collection<Tuple<T1, T2, T3>>
    {
        public Tuples() { }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list instead of copying it, so later changes made
        /// through either one show in both. A read-only list makes this collection read-only too.
        /// </summary>
        public Tuples(IList<Tuple<T1, T2, T3>> list) : base(list) { }

        public void Add(T1 component1, T2 component2, T3 component3)
        {
            Add(new Tuple<T1, T2, T3>(component1, component2, component3));
        }

        /// <summary>
        /// Tuples are added in the order the sequence yields them. If enumeration or an add throws
        /// part way, the tuples already added stay in the collection.
        /// </summary>
        public void AddRange(IEnumerable<Tuple<T1, T2, T3>> tuples)
        {
            foreach (var tuple in tuples)
            {
                Add(tuple);
            }
        }

        /// <summary>
        /// The result has one entry per item, in the same order, so an empty collection gives an
        /// empty list without calling the converter.
        /// </summary>
        public List<TOutput> ConvertAll<TOutput>(Converter<Tuple<T1, T2, T3>, TOutput> converter)
        {
            Ensure.ArgumentNotNull(converter, "converter");

            var list = new List<TOutput>();

            foreach (var item in Items)
            {
                list.Add(converter(item));
            }
            return list;
        }

        /// <summary>
        /// Returns the first matching tuple, or null when none match. A stored null that matches
        /// also returns null, so use FindIndex when the two cases must be told apart.
        /// </summary>
        public Tuple<T1, T2, T3> Find(Predicate<Tuple<T1, T2, T3>> predicate)
        {
            foreach (var item in Items)
            {
                if (predicate(item))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new collection holding the same tuple references as this one, in their original
        /// order. It is empty rather than null when nothing matches.
        /// </summary>
        public Tuples<T1, T2, T3> FindAll(Predicate<Tuple<T1, T2, T3>> predicate)
        {
            var list = new Tuples<T1, T2, T3>();
            foreach (var item in Items)
            {
                if (predicate(item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the zero-based index of the first match, or -1 if there is none. For items a, b,
        /// c with the predicate true for b and c, the result is 1.
        /// </summary>
        public int FindIndex(Predicate<Tuple<T1, T2, T3>> predicate)
        {
            for (var i = 0; i < Items.Count; ++i)
            {
                if (predicate(Items[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public void ForEach(A<Tuple<T1, T2, T3>> action)
        {
            foreach (var item in Items)
            {
                action(item);
            }
        }
    }

    public class Tuples<T1, T2, T3, T4> : Collection<Tuple<T1, T2, T3, T4>>
    {
        public Tuples() { }

        public Tuples(IList<Tuple<T1, T2, T3, T4>> list) : base(list) { }

        public void Add(T1 component1, T2 component2, T3 component3, T4 component4)
        {
            Add(new Tuple<T1, T2, T3, T4>(component1, component2, component3, component4));
        }

        public void AddRange(IEnumerable<Tuple<T1, T2, T3, T4>> tuples)
        {
            foreach (var tuple in tuples)
            {
                Add(tuple);
            }
        }

        public Tuple<T1, T2, T3, T4> Find(Predicate<Tuple<T1, T2, T3, T4>> predicate)
        {
            foreach (var item in Items)
            {
                if (predicate(item))
                {
                    return item;
                }
            }
            return null;
        }

        public Tuples<T1, T2, T3, T4> FindAll(Predicate<Tuple<T1, T2, T3, T4>> predicate)
        {
            var list = new Tuples<T1, T2, T3, T4>();
            foreach (var item in Items)
            {
                if (predicate(item))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public int FindIndex(Predicate<Tuple<T1, T2, T3, T4>> predicate)
        {
            for (var i = 0; i < Items.Count; ++i)
            {
                if (predicate(Items[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public void ForEach(A<Tuple<T1, T2, T3, T4>> action)
        {
            foreach (var item in Items)
            {
                action(item);
            }
        }
    }
}
