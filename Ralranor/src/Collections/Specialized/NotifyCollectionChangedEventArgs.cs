using System;


namespace Ralranor.Collections.Specialized
{
  /// <summary>
  /// Provides data for the <see cref="INotifyCollectionChanged.CollectionChanged"/> event.
  /// </summary>
  public class NotifyCollectionChangedEventArgs : EventArgs
  {
    public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action)
    {
      Action = action;
    }

    /// <summary>
    /// Gets the action that caused the event.
    /// </summary>
    public NotifyCollectionChangedAction Action { get; private set; }
  }
}
