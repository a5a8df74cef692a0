/*
 * Builds each expected string from the localized unit texts, so the cases don't depend on the
 * table's wording.
 */
using MyBear.TimeUtils;
using UnityUi.Localization;
using Xunit;

namespace Tests.Core
{
    public class TimeFormaterTests : PlayerTest
    {
        /// <summary>
        /// 150 s gives 2 minutes, the 30 s dropped; 3700 s gives 1 hour and 1 minute, the 100 s
        /// left over rounded down.
        /// </summary>
        [Theory]
        [InlineData(45f, "45", null, "TX0119_UPG_SEC")]
        [InlineData(150f, "2", null, "TX0118_UPG_MIN")]
        [InlineData(7200f, "2", null, "TX0333_UPG_HOUR")]
        [InlineData(3700f, "1", "1", "TX0333_UPG_HOUR")]
        public void DurationsAreWrittenInTheirLargestUnits(float seconds, string first, string minutes, string unit)
        {
            var expected = first + Localization.Get(unit) + (minutes == null ? "" : minutes + Localization.Get("TX0118_UPG_MIN"));
            Assert.Equal(expected, TimeFormater.GetPerfectTimeString(seconds));
        }
    }
}
