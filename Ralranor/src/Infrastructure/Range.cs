/*
 * Closed interval of a comparable value type whose bounds are fixed at construction, with value
 * equality on both bounds.
 */
using System;

namespace Ralranor.Infrastructure
{
  public class Range<T> : IEquatable<Range<T>>
    where T : struct, IComparable<T>
  {
    public Range(T from, T to)
    {
      // Equal bounds are allowed; Range(5, 1) throws.
      if (from.CompareTo(to) > 0)
      {
        throw new ArgumentException("Der untere Grenzwert ist größer als der obere Grenzwert.");
      }
      From = from;
      To = to;
    }

    public T From
    {
      get;
      private set;
    }

    public T To
    {
      get;
      private set;
    }

    /// <summary>
    /// Both ends are inclusive: for Range(1, 5), Includes(1) and Includes(5) are true and
    /// Includes(6) is false.
    /// </summary>
    public bool Includes(T value)
    {
      if (From.CompareTo(value) > 0)
      {
        return false;
      }

      if (To.CompareTo(value) < 0)
      {
        return false;
      }
      return true;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as Range<T>);
    }

    public bool Equals(Range<T> other)
    {
      if (ReferenceEquals(null, other))
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      return other.From.Equals(From) && other.To.Equals(To);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Multiplying by an odd prime before XOR keeps swapped bounds from hashing alike;
        // unchecked lets the product wrap.
        return (From.GetHashCode() * 397) ^ To.GetHashCode();
      }
    }

    public override string ToString()
    {
      return string.Format("{0}-{1}", From, To);
    }
  }
}
