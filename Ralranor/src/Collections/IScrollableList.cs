namespace Ralranor.Collections
{
  /// <summary>
  /// Specifies an interface for scrollable lists which evaluate the list lazily, i.e. indexed wise.
  /// </summary>
  public interface IScrollableList
  {
    void ScrollUp();

    /// <summary>
    /// Callers can check HasNext or HasPrevious first to avoid scrolling past the end.
    /// </summary>
    void ScrollDown(); // can be combined with HasNext ||...HasPrevious....

    bool HasPrevious { get; }

    bool HasNext { get; }

    /// <summary>Gets the current index starting at 0.</summary>
    int Index { get; }

    /// <summary>Gets the size of the list page.</summary>
    int PageSize { get; }

    /// <summary>Gets the absolute total count of all list entries.</summary>
    int TotalCount { get; }

    /// <summary>Gets the available upper count of lines to evaluate starting at the current <see cref="Index"/> value.</summary>
    int UpAvailable { get; }

    /// <summary>Gets the available lower count of lines to evaluate starting at the current <see cref="Index"/> value.</summary>
    int DownAvailable { get; }
  }
}
