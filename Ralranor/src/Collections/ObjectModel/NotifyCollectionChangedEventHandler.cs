using Ralranor.Collections.Specialized;


namespace Ralranor.Collections.ObjectModel
{
  /// <summary>
  /// This is the delegate for the observer pattern.
  /// </summary>
  public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
