/*
 * Feeds GPS fixes and sensor readings through commands and checks what the pager's pages show. The
 * position page shows the start, the current altitude or depth and the distances; the route page
 * shows time, speed and courses; the sensor page shows temperature, pressure and humidity. Default
 * starts use en-GB, so distances are in feet. A fix is written as "gps lat lng [altitude [speed]]"
 * in metres and metres per second.
 */
using System;
using Xunit;

namespace AltMetro.Tests
{
    public class PageTests : Phone
    {
        [Fact]
        public void PositionPageShowsStartCurrentAltitudeAndDistances()
        {
            Start();
            // The second fix is 10 m below zero, which makes the page show a depth.
            Run("gps 45.1 9.2 300", "gps 45.11 9.2 -10");
            Assert.Equal("45.100000°", Text(Resource.Id.TxtLatStart));
            Assert.Equal("9.200000°", Text(Resource.Id.TxtLongStart));
            Assert.Equal("45.110000°", Text(Resource.Id.TxtLatitudes));
            Assert.Equal("Depth", Text(Resource.Id.LblActAltitude));
            // -10 m / 0.3048 ≈ -32.8 feet, shown as -33.
            Assert.Equal("-33", Text(Resource.Id.TxtActAltitude));
            Assert.Equal("feet", Text(Resource.Id.TxtActUnits));
            // 0.01° of latitude is about 1110 m, 3640 feet; from the start it is the hypotenuse
            // with the 310 m (1017 feet) of descent.
            double total = double.Parse(Text(Resource.Id.TxtTotDist));
            Assert.InRange(total, 3600, 3700);
            // The 1017.06 feet are the 310 m of descent from 300 m to -10 m. The precision of 0
            // compares the values rounded to whole feet.
            Assert.Equal(Math.Sqrt(total * total + 1017.06 * 1017.06), double.Parse(Text(Resource.Id.TxtActDist)), 0);
        }

        [Fact]
        public void FixWithoutAltitudeClearsItAndTheWayFromTheStart()
        {
            Start();
            // Fixes without an altitude argument.
            Run("gps 45.1 9.2", "gps 45.11 9.2");
            Assert.Equal("", Text(Resource.Id.TxtActAltitude));
            // No altitude difference: the way from the start is the horizontal distance.
            Assert.NotEqual("0.00", Text(Resource.Id.TxtTotDist));
            Assert.Equal(Text(Resource.Id.TxtTotDist), Text(Resource.Id.TxtActDist));
        }

        [Fact]
        public void ClimbInPlaceIsTheWayFromTheStart()
        {
            Start();
            Run("gps 40.011 9.2 50", "gps 40.011 9.2 60");
            // A 10 m climb without moving: 10 / 0.3048 ≈ 32.81 feet.
            Assert.Equal("32.81", Text(Resource.Id.TxtActDist));
        }

        [Fact]
        public void FixesAHairApartKeepTheDistances()
        {
            Start();
            // 0.0000001° of longitude is about a centimetre. It leaves the two-decimal result
            // unchanged.
            Run("gps 40.011 9.2 50", "gps 40.011 9.2000001 60");
            Assert.Equal("32.81", Text(Resource.Id.TxtActDist));
            // 0.001° further north is about 111 m, shown as 365.01 feet of total distance.
            Run("gps 40.012 9.2 50");
            Assert.Equal("365.01", Text(Resource.Id.TxtTotDist));
        }

        [Fact]
        public void DepthLabelTurnsBackToAltitudeAboveZero()
        {
            Start();
            // The fixes go from 120 m to -12 m and then up to 5 m, so the label goes from Altitude
            // to Depth and back again.
            Run("gps 44.5 8.9 120", "gps 44.506 8.908 -12", "gps 44.507 8.909 5");
            Assert.Equal("Altitude", Text(Resource.Id.LblActAltitude));
        }

        [Fact]
        public void RoutePageShowsTimeSpeedsAndCourses()
        {
            Start();
            // "page 1" moves the pager to the route page. The last fix has a speed of 3.048 m/s,
            // which is exactly 10 feet per second.
            Run("page 1", "gps 45.1 9.2 300 1", "gps 45.1 9.21 300 2", "gps 45.11 9.21 300 3.048");
            Assert.Matches(@"^0 00:00:\d\d$", Text(Resource.Id.TxtActTime));
            Assert.Equal("10.000", Text(Resource.Id.TxtActSpeed));
            Assert.Equal("Feet/sec", Text(Resource.Id.UniActSpeed));
            // The last leg runs due north, so the course is 0° and the wind letter is N.
            Assert.Equal("0.0000°", Text(Resource.Id.TxtTrueRoute));
            Assert.Equal("N", Text(Resource.Id.TxtTrueWind));
            Assert.Equal("decimal degrees", Text(Resource.Id.UniTrueRoute));
            // From the start, 0.01° east and north at 45° N: about 35° east of north.
            Assert.InRange(double.Parse(Text(Resource.Id.TxtAvgRoute).TrimEnd('°')), 34, 36);
            Assert.Equal("NE", Text(Resource.Id.TxtAvgWind));
        }

        [Fact]
        public void SensorPageShowsTemperatureDewPointPressureAndHumidity()
        {
            // The second argument lists the sensors the phone has.
            Start("en-GB", "temperature,pressure,humidity");
            Run("page 2", "sensor temperature 20", "sensor pressure 1013.2", "sensor humidity 50");
            Assert.Equal("Sensors", Text(Resource.Id.BarometerTitle));
            // 20 °C is 68.0 °F. At 50 % humidity the dew point works out to 48.7 °F, about 9.3 °C.
            Assert.Equal("68.0°F Dew point: 48.7°F", Text(Resource.Id.TxtTemperature));
            Assert.Equal("1013.2 hPa", Text(Resource.Id.TxtPressure));
            Assert.Equal("Relative humidity", Text(Resource.Id.LblHumidity));
            Assert.Equal("50.0 %", Text(Resource.Id.TxtHumidity));
            // Air at 20 °C and 50 % relative humidity holds about 8.6 g of water per cubic metre.
            Assert.Equal("8.6 g/m³", Text(Resource.Id.TxtAbsHumidity));
        }

        [Fact]
        public void SensorPageHidesWhatThePhoneCannotMeasure()
        {
            // Only humidity is measured, so the temperature and absolute humidity panels are
            // hidden. The Italian locale writes 40,0 with a comma.
            Start("it-IT", "humidity");
            string shown = Run("page 2", "sensor humidity 40", "show");
            Assert.Contains("PnlTemperature (gone)", shown);
            Assert.Contains("PnlAbsHumidity (gone)", shown);
            Assert.Equal("40,0 %", Text(Resource.Id.TxtHumidity));
        }

        [Fact]
        public void WithoutSensorsThereAreTwoPages()
        {
            Start();
            // With no sensors the pager has only two pages. The sensor command reports that the
            // phone cannot measure temperature.
            Assert.Contains("viewPager [page 0 of 2]", Run("show"));
            Assert.Contains("the phone has no AmbientTemperature sensor", Run("sensor temperature 20"));
        }

        [Fact]
        public void LocationProviderOffAndOn()
        {
            Start();
            // Turning the location provider off and on sets and clears GPSdisabled.
            Run("gps off");
            Assert.True(ModMain.GPSdisabled);
            Run("gps on");
            Assert.False(ModMain.GPSdisabled);
        }
    }
}
