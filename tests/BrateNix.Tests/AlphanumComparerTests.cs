using System;
using System.Linq;
using BrateNix.UserControls;
using Xunit;

namespace BrateNix.Tests
{
    public class AlphanumComparerTests
    {
        [Theory]
        [InlineData("item2", "item10", -1)]           // digit runs compare by value
        [InlineData("item10", "item2", 1)]
        [InlineData("2 mice", "10 keys", -1)]         // also at the start
        [InlineData("a1b2", "a1b10", -1)]             // and after earlier equal runs
        [InlineData("macro 01", "macro 1", 0)]        // leading zeros: same value
        [InlineData("macro", "macro", 0)]
        [InlineData("ab", "ab1", -1)]                 // a name that is a prefix comes first
        [InlineData("1abc", "abc", -1)]               // digit run against letters: by character code
        [InlineData("B", "a", -1)]                    // letters by character code (case-sensitive)
        [InlineData("a99999999999999999999", "a100000000000000000000", 1)] // beyond Int64: by character code
        public void Compare_FollowsNaturalOrderRules(string x, string y, int expectedSign)
        {
            AlphanumComparer comparer = new AlphanumComparer();

            Assert.Equal(expectedSign, Math.Sign(comparer.Compare(x, y)));
            Assert.Equal(-expectedSign, Math.Sign(comparer.Compare((object)y, (object)x)));
        }
    }
}
