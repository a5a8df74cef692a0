using FloatRange = DRARITEC.Generic.FloatRange;
using Range = DRARITEC.Generic.Range;
using Xunit;

namespace Tests.Core
{
    // Config cells written as "min-max" or one number: a leading minus, and one right after the separator, is a sign.
    public class RangeTests
    {
        [Theory]
        [InlineData("-5", -5, -5)]
        [InlineData("3-7", 3, 7)]
        [InlineData("-5-3", -5, 3)]
        [InlineData("-5--3", -5, -3)]
        public void EachBoundKeepsItsOwnSign(string cell, int min, int max)
        {
            var range = Range.Parse(cell);
            Assert.Equal((min, max), (range.Min, range.Max));
            var floats = FloatRange.Parse(cell);
            Assert.Equal(((float)min, (float)max), (floats.Min, floats.Max));
        }

        [Theory]
        [InlineData("")]
        [InlineData("-")]
        [InlineData("5-")]
        [InlineData("1-2-3")]
        public void ACellWithoutOneOrTwoNumbersIsNotARange(string cell)
        {
            Assert.Throws<System.FormatException>(() => Range.Parse(cell));
            Assert.Throws<System.FormatException>(() => FloatRange.Parse(cell));
        }
    }
}
