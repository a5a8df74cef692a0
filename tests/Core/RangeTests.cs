/*
 * Range and FloatRange parse the same cells and must agree, so each case checks both; StringID's
 * unset value is compared with an id made from an empty string, and TypeSwitch is reached by
 * reflection from StringID's assembly and driven with cases built at runtime.
 */
using System;
using System.Linq;
using FloatRange = DRARITEC.Generic.FloatRange;
using Range = DRARITEC.Generic.Range;
using StringID = DRARITEC.Generic.StringID;
using Xunit;

namespace Tests.Core
{
    // Config cells written as "min-max" or one number: a leading minus, and one right after the separator, is a sign.
    // The generic helpers beside them: ids of config cells and the switch on a value's type.
    public class RangeTests
    {
        /// <summary>
        /// In "-5--3" the first minus leads the cell and the third follows the separator, so both
        /// bounds are negative; a single number gives equal bounds.
        /// </summary>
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

        /// <summary>
        /// These cells hold no number, a sign alone, a separator with nothing after it, or three
        /// numbers.
        /// </summary>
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

        [Fact]
        public void AnUnsetIdIsTheEmptyId()
        {
            // The array's only element is never assigned, so it holds StringID's default value.
            var unset = new StringID[1].Single();
            Assert.True(unset.IsEmpty());
            Assert.True(unset == new StringID(""));
            Assert.Equal("", unset.ToString());
            Assert.Equal(new StringID("").GetHashCode(), unset.GetHashCode());
            Assert.True(unset.CompareTo(new StringID("Jump")) < 0);
        }

        [Fact]
        public void ATypedCaseGetsTheValueSwitchedOn()
        {
            var typeSwitch = typeof(StringID).Assembly.GetType("DRARITEC.Generic.TypeSwitch");
            var caseInfo = typeSwitch.GetNestedType("CaseInfo");
            // Single requires exactly one Case overload whose first parameter is generic, the
            // typed one taking an Action of the case type.
            var typedCase = typeSwitch.GetMethods().Single(m => m.Name == "Case" && m.GetParameters()[0].ParameterType.IsGenericType);
            string got = null;
            var cases = Array.CreateInstance(caseInfo, 2);
            cases.SetValue(typedCase.MakeGenericMethod(typeof(int)).Invoke(null, new object[] { (Action<int>)(i => got = "int") }), 0);
            cases.SetValue(typedCase.MakeGenericMethod(typeof(string)).Invoke(null, new object[] { (Action<string>)(s => got = s) }), 1);
            // The string case must receive the switched value itself.
            typeSwitch.GetMethod("Do").Invoke(null, new object[] { "jump", cases });
            Assert.Equal("jump", got);
        }
    }
}
