using Ralranor.Collections.ObjectModel;


namespace Ralranor.Collections.Specialized
{
  /// <summary>
  /// This is the event source feature of the observer pattern.
  /// </summary>
  public interface INotifyCollectionChanged
  {
    /// <summary>
    /// Occurs when an item gets added, removed, changed, moved, or the entire list
    /// is refreshed.
    /// </summary>
    event NotifyCollectionChangedEventHandler CollectionChanged;
  }
}
