/*
 * Tests the string extensions on null and on spacing, and the PowerShell helpers' fallback when
 * scripts cannot run.
 */
using UPDATEFW;
using UPDATEFW.CS;
using Xunit;

namespace UPDATEFW.Tests
{
    public class HelperTests
    {
        [Fact]
        public void StringExtensions_HandleNullAndNeedEveryKeyWord()
        {
            Assert.Equal(-1, ((string)null).WordCount());
            // Leading, trailing and doubled spaces don't count as words, so this counts 3, while
            // null gives -1.
            Assert.Equal(3, " Intel64  Family 6 ".WordCount());
            Assert.False(((string)null).IgnoreCaseContains("Model"));
            Assert.True("Intel64 Family 6 MODEL 183".IgnoreCaseContains(new[] { "model 183", "family 6" }));
            // Every keyword has to be present, matched without regard to case; the missing "Family
            // 25" makes this false.
            Assert.False("Intel64 Family 6 Model 183".IgnoreCaseContains(new[] { "Model 183", "Family 25" }));
        }

        [Fact]
        public void RunPowerShell_WhenPowerShellCannotRun_AssumesTPMPresentAndRAID()
        {
            // Mono has no System.Management.Automation, so the script fails as on a broken Windows.
            Assert.True(RunPowerShell.GetSystemTPMPresentValue());
            // Both checks fall back to true when the script fails.
            Assert.True(RunPowerShell.GetRAIDStatus());
        }
    }
}
