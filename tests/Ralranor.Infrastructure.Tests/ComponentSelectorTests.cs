/*
 * Registers one fixed instance and one factory, each with a condition on the key, and checks that
 * Find returns the component whose condition holds for 3 and for 12.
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
      selector.Register(() => "large").For(n => n >= 10);

      Assert.Equal("small", selector.Find(3));
      Assert.Equal("large", selector.Find(12));
    }
  }
}
