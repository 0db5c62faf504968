/*
 * Calls ModUtil's conversions and parsers directly. For each case the test first sets the ModMain
 * unit field that the function reads, then checks the formatted text and the unit's name. Two
 * further tests check the fallback for an unsupported language and the reset of the daily
 * elevation count.
 */
using System;
using MelraRen;
using Xunit;

namespace AltMetro.Tests
{
    /// <summary>The conversions and rules the pages and charts rest on, with the app's strings.</summary>
    public class RuleTests : Phone
    {
        public RuleTests()
        {
            // Settings are loaded once for every test, and each case then overwrites the unit
            // field it needs.
            Start();
        }

        /// <summary>
        /// Sexagesimal output pads the degrees to a fixed width. At 12.99999° the seconds round up
        /// and carry into 13° 0'. At -0.5° the sign is kept as -0. 180° is π, about 3.14 radians,
        /// and 90° is 100 gon.
        /// </summary>
        [Theory]
        [InlineData("d", 45.5, "45.50°", "decimal degrees")]
        [InlineData("s", -12.5, "-12° 30' 00.0\"", "sexagesimal")]
        [InlineData("s", 12.99999, "  13° 0' 00.0\"", "sexagesimal")]
        [InlineData("s", 0.99999, "   1° 0' 00.0\"", "sexagesimal")]
        [InlineData("s", -0.5, " -0° 30' 00.0\"", "sexagesimal")]
        [InlineData("r", 180, "3.14", "radians")]
        [InlineData("g", 90, "100.00", "gon")]
        public void DegreesInEachUnit(string unit, double degrees, string shown, string name)
        {
            ModMain.MInitDegree = unit;
            Assert.Equal(shown, ModUtil.DegreeConvert(degrees, "0.00"));
            Assert.Equal(name, ModUtil.DegrDisplay(unit));
        }

        /// <summary>
        /// 1852 m is one nautical mile, 6076.12 feet and 2025.37 yards. NaN is shown as 0.00.
        /// </summary>
        [Theory]
        [InlineData("m", 1852, "1852.00", "meters")]
        [InlineData("k", 1852, "1.85", "km")]
        [InlineData("f", 1852, "6076.12", "feet")]
        [InlineData("y", 1852, "2025.37", "yards")]
        [InlineData("n", 1852, "1.00", "nautical miles")]
        [InlineData("m", double.NaN, "0.00", "meters")]
        public void DistancesInEachUnit(string unit, double metres, string shown, string name)
        {
            ModMain.MinitUnit = unit;
            Assert.Equal(shown, ModUtil.Unit_Convert(metres, "0.00"));
            Assert.Equal(name, ModUtil.UnitDisplay(unit));
        }

        /// <summary>
        /// 10 m/s is 32.81 feet per second, 36 km/h and 22.37 mph.
        /// </summary>
        [Theory]
        [InlineData("M", "10.00", "M/sec")]
        [InlineData("F", "32.81", "Feet/sec")]
        [InlineData("K", "36.00", "Km/h")]
        [InlineData("m", "22.37", "mph")]
        public void SpeedsInEachUnit(string unit, string shown, string name)
        {
            ModMain.MinitSpeed = unit;
            Assert.Equal(shown, ModUtil.Speed_Convert(10, "0.00"));
            Assert.Equal(name, ModUtil.SpeedDisplay(unit));
        }

        /// <summary>
        /// Azimuths are measured from the point 45, 9, which is compared against 0° to the north,
        /// 90° to the east and so on. 44.5, 8.5 lies about 216° away, in the SW sector. The same
        /// point gives 180°, S.
        /// </summary>
        [Theory]
        [InlineData(46, 9, 0, "N")]
        [InlineData(45, 10, 90, "E")]
        [InlineData(44, 9, 180, "S")]
        [InlineData(45, 8, 270, "W")]
        [InlineData(44.5, 8.5, 216, "SW")]
        [InlineData(45, 9, 180, "S")]
        public void CourseAndWindLetters(double lat, double lng, double course, string wind)
        {
            // GeoAzimut returns radians, and Rad2deg turns them into degrees for the comparison
            // rounded to whole degrees.
            double teta = ModUtil.GeoAzimut(new PointLocation(45, 9, 0), new PointLocation(lat, lng, 0));
            Assert.Equal(course, ModUtil.Rad2deg(teta), 0);
            Assert.Equal(wind, ModUtil.WindDisplay(teta));
        }

        /// <summary>
        /// 2.8 rad is about 160°, SSE. 6.2 rad is about 355° and wraps back to N. 5.6 rad is about
        /// 321°, NW.
        /// </summary>
        [Theory]
        [InlineData(0.0, "N")]
        [InlineData(2.8, "SSE")]
        [InlineData(6.2, "N")]
        [InlineData(5.6, "NW")]
        public void WindSectorsWrapAroundNorth(double radians, string wind)
        {
            Assert.Equal(wind, ModUtil.WindDisplay(radians));
        }

        /// <summary>
        /// Either a comma or a point is accepted as the decimal separator. In "1.234,5" the point
        /// groups thousands. Blank text is accepted as 0, and "12a" is rejected with the number
        /// left at 0.
        /// </summary>
        [Theory]
        [InlineData("1,5", true, 1.5)]
        [InlineData("-12.25", true, -12.25)]
        [InlineData("1.234,5", true, 1234.5)]
        [InlineData("  ", true, 0)]
        [InlineData("12a", false, 0)]
        public void NumbersWithEitherSeparator(string text, bool ok, double value)
        {
            double number = 0;
            Assert.Equal(ok, ModUtil.Enumerico(text, ref number));
            Assert.Equal(value, number);
        }

        /// <summary>
        /// Truncation goes toward zero, so -2.7 gives -2, and 2.5 gives 2 rather than being
        /// rounded.
        /// </summary>
        [Theory]
        [InlineData(2.7, 2)]
        [InlineData(-2.7, -2)]
        [InlineData(2.5, 2)]
        public void WholeNumbersAreTruncated(double number, int whole)
        {
            Assert.Equal(whole, ModUtil.ToIntero(number));
        }

        [Fact]
        public void UnsupportedLanguageFallsBackToBritishEnglish()
        {
            // ja-JP is not among the supported languages, so the app uses en-GB with British units
            // and feet.
            Start("ja-JP");
            Assert.Equal("en-GB", ModMain.cCulture);
            Assert.True(ModMain.BritUnits);
            Assert.Equal("f", ModMain.MinitUnit);
        }

        [Theory]
        [InlineData(0, 40)]
        [InlineData(-1, 0)]
        public void DailyElevationCountStartsAgainOnANewDay(int daysAgo, int count)
        {
            // The date is stored as the short date text with '/' replaced by '-'. Today's date
            // keeps the count at 40, and yesterday's date resets it to 0 on the next Start.
            ModMain.MinitDatSonar = DateTime.Today.AddDays(daysAgo).ToShortDateString().Replace("/", "-");
            ModMain.MinitNumSonar = 40;
            ModUtil.SaveData();
            Start();
            Assert.Equal(count, ModMain.MinitNumSonar);
        }
    }
}
