namespace Ralranor.Collections
{
  /// <summary>
  /// Specifies an interface for paginated lists which are provided from several strategies to evaluate large
  /// flat result sets, e.g. database query results.
  /// </summary>
  public interface IPaginatedList
  {
    /// <summary>
    /// Unlike the other members, the page flags carry no documentation about their bounds.
    /// </summary>
    bool HasPreviousPage { get; }
    
    bool HasNextPage { get;  }
    
    /// <summary>Gets the current page number starting at 0.</summary>
    int PageIndex { get; }

    /// <summary>Gets the size of the list page.</summary>
    int PageSize { get; }

    /// <summary>Gets the absolute total count of all list entries.</summary>
    int TotalCount { get; }

    /// <summary>Gets the absolute total page count.</summary>
    int TotalPages { get; }
  }
}
