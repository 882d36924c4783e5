/*
 * Checks ComponentSelector, which picks the registered component whose For conditions all hold and
 * whose NotFor condition does not.
 */
using Ralranor.ComponentModel;
using Xunit;

namespace Ralranor.Infrastructure.Tests
{
  public class ComponentSelectorTests
  {
    [Fact]
    public void FindPicksTheComponentWhoseConditionHolds()
    {
      var selector = new ComponentSelector<string, int>();
      selector.Register("small").For(n => n < 10);
      // A component can be registered as an instance or through a factory.
      selector.Register(() => "large").For(n => n >= 10);

      Assert.Equal("small", selector.Find(3));
      Assert.Equal("large", selector.Find(12));
    }

    [Fact]
    public void NotForExcludesAComponentThatAForConditionMatches()
    {
      var selector = new ComponentSelector<string, int>();
      // For conditions combine, here 0 < n < 100, and NotFor removes 7, which then matches only
      // seven.
      selector.Register("any").For(n => n > 0).For(n => n < 100).NotFor(n => n == 7);
      selector.Register("seven").For(n => n == 7);

      Assert.Equal("seven", selector.Find(7));
      Assert.Equal(new[] { "seven" }, selector.FindAll(7));
      Assert.Equal(new[] { "any" }, selector.FindAll(3));
    }
  }
}
