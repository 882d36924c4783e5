/*
 * Checks the paging and scrolling lists and NotifyList's change notifications on small inputs.
 */
using System.Collections.Generic;
using System.Linq;
using Ralranor.Collections;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class CollectionsTests
  {
    [Fact]
    public void PaginatedListHoldsTheRequestedPage()
    {
      // 23 items with page size 10: page index 2 holds the last three items, so indexes start at 0
      // and there are 3 pages.
      var page = new PaginatedList<int>(Enumerable.Range(0, 23), 2, 10);

      Assert.Equal(new[] { 20, 21, 22 }, page);
      Assert.Equal(3, page.TotalPages);
      Assert.False(page.HasNextPage);
    }

    [Fact]
    public void ScrollableListMovesItsWindowAndNotifies()
    {
      // A window of 3 over 0 to 4 starts at 0,1,2; two ScrollUp calls reach 2,3,4 and the third
      // changes nothing, leaving two downward moves available.
      var list = new ScrollableList<int>(Enumerable.Range(0, 5), 3);
      var changes = new List<string>();
      list.PropertyChanged += (o, e) => changes.Add(e.PropertyName + " " + string.Join(",", list));

      list.ScrollUp();
      list.ScrollUp();
      list.ScrollUp();

      Assert.Equal(new[] { 2, 3, 4 }, list);
      Assert.False(list.HasNext);
      Assert.Equal(2, list.DownAvailable);
      // Each move empties the window, then shows it refilled.
      Assert.Equal(new[] { "ScrollableList ", "ScrollableList 1,2,3", "ScrollableList ", "ScrollableList 2,3,4" }, changes);
    }

    [Fact]
    public void NotifyListReportsEachChange()
    {
      var list = new NotifyList<string>("Items");
      var changes = new List<string>();
      list.PropertyChanged += (o, e) => changes.Add(e.PropertyName);

      list.Add("a");
      list.Insert(0, "b");
      list.Remove("a");

      Assert.Equal(new[] { "b" }, list);
      // One notification each for Add, Insert and Remove.
      Assert.Equal(3, changes.Count);
    }
  }
}
