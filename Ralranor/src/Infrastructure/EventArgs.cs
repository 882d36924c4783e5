/*
 * Event argument type carrying one settable value of any type T.
 */
using System;

namespace Ralranor.Infrastructure
{
  public class EventArgs<T> : EventArgs
  {
    public EventArgs(T value)
    {
      Value = value;
    }

    public T Value
    {
      get;
      set;
    }
  }
}
