/*
 * Checks that a store set to Warning drops an Info message unless it is forced, fills AddFormat
 * placeholders, and gives each kept message its gap since the previous one.
 */
using Ralranor.Log;
using Xunit;

namespace Ralranor.Tests
{
    public class LoggerSkeletonTests
    {
        [Fact]
        public void MinimumLevelFiltersUnlessForced()
        {
            var store = new LogMessageStore(LogLevel.Warning);

            store.Add(LogLevel.Info, "dropped", "Test");
            store.Add(LogLevel.Info, "forced", "Test", true);
            store.AddFormat(LogLevel.Error, "value {0}", "Test", 42);

            Assert.Equal(2, store.LogMessages.Count);
            Assert.Equal("forced", store.LogMessages[0].Text);
            Assert.Equal("value 42", store.LogMessages[1].Text);
            // The first kept message has nothing before it, so it holds the unknown-gap marker
            // instead of a measured time.
            Assert.Equal(LoggerSkeleton.UnknownDiffToLastLogMessage, store.LogMessages[0].DifferenceToLastMessage);
            Assert.True(store.LogMessages[1].DifferenceToLastMessage >= System.TimeSpan.Zero);
        }
    }
}
