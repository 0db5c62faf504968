/*
 * Drives the app with text commands such as map, gps, tap and net off, and checks the altitude
 * chart. It covers the route chart built from map touches, the travelled chart built from GPS
 * fixes, stepping through legs, the unit, background and overlay toggles, and the failure message.
 * Each test calls Start, sends commands through Run and reads view text through Text. Until polls
 * while timers and web requests finish. Several checks read static ModMain fields directly, and
 * the assembly turns off parallel test runs, so tests do not share this state at the same time.
 */
using System.Linq;
using Android.Widget;
using Xunit;

namespace AltMetro.Tests
{
    public class ChartTests : Phone
    {
        /// <summary>Eleven map touches 0.001° apart: ten legs of 78 m, 51 samples.</summary>
        private void OpenRouteChart(string locale = "en-GB")
        {
            Start(locale);
            // i runs from 0 to 10 inclusive, giving eleven touches from longitude 9.200 to 9.210.
            // InvariantCulture keeps a point as the decimal separator whatever the current culture
            // is.
            for (int i = 0; i <= 10; i++)
                Run("map 45.1 " + (9.2 + i * 0.001).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Run("tap BtnRoute");
            // The chart counts as ready once lblFine shows 10, the number of the last leg.
            Until(() => Text(Resource.Id.lblFine) == "10");
        }

        [Fact]
        public void RouteChartFetchesHeightsInBatchesAndDrawsTheProfile()
        {
            OpenRouteChart();
            // The eleven touches are stored as route points, and the legs between them are sampled
            // into 51 elevation points.
            Assert.Equal(11, ModMain.numPoints);
            Assert.Equal(51, ModMain.ElevationNrPoints);
            double[] heights = ModMain.ElevationPointG.Take(51).Select(p => p.Altitude).ToArray();
            // Every sample got its own height, the one of the second batch too.
            Assert.Equal(51, heights.Distinct().Count());
            Assert.DoesNotContain(0.0, heights);
            // Ten legs of about 78.6 m make about 786 m. That is 786 / 0.3048 ≈ 2578.7 feet, shown
            // as 2578f; the same route reads 786m after the unit toggle.
            Assert.Equal("2578f", Text(Resource.Id.txtDist));
            Assert.Matches(@"^\d+f$", Text(Resource.Id.txtDisl));
            Assert.Matches(@"^\d\.\d\d%$", Text(Resource.Id.txtPend));
            // Before any leg is chosen, txtFine shows the route's last point, 9.21.
            Assert.Equal("45.10000°|9.21000°", Text(Resource.Id.txtFine));
            // The show output lists the views. A GetChart picture entry means the chart image has
            // been drawn.
            Assert.Contains("GetChart picture: ", Run("show"));
        }

        [Theory]
        [InlineData("en-GB", "Ml")]
        [InlineData("it-IT", "Km")]
        public void LongRouteTotalIsInMilesForFeetAndKilometresForMetres(string locale, string unit)
        {
            Start(locale);
            Run("map 45.1 9.2", "map 45.2 9.2", "tap BtnRoute");
            // The total is computed only after the heights arrive, so the test waits until it is
            // no longer 0.
            Until(() => Text(Resource.Id.txtDist) != "0");
            Assert.EndsWith(unit, Text(Resource.Id.txtDist));
            Assert.StartsWith(unit == "Km" ? "11," : "6.", Text(Resource.Id.txtDist));
        }

        [Fact]
        public void TravelledChartShowsTheWayAndRefreshesOnANewFix()
        {
            Start();
            // Two GPS fixes with altitudes of 300 and 302 m. BtnChart then opens the chart of the
            // way travelled.
            Run("gps 45.1 9.2 300", "gps 45.101 9.2 302", "tap BtnChart");
            Assert.Equal("AltmtActivity", Device.Top.GetType().Name);
            // txtTrueL shows the latest altitude in feet: 302 m / 0.3048 ≈ 990.8, shown as 991f.
            Assert.Equal("991f", Text(Resource.Id.txtTrueL));
            Assert.Equal("1", Text(Resource.Id.lblFine));
            Assert.Contains("GetChart picture: ", Run("show"));
            // A third fix arrives while the chart is open. The chart takes it in only after time
            // passes, hence Until. Then 305 m ≈ 1000.7 feet gives 1001f.
            Run("gps 45.102 9.2 305");
            Until(() => Text(Resource.Id.lblFine) == "2");
            Assert.Equal("1001f", Text(Resource.Id.txtTrueL));
        }

        [Fact]
        public void LegsGoForwardAndBackAndTheChartCloses()
        {
            OpenRouteChart();
            // The first BtnAvanti shows leg 1 from the start marker ▲. The second shows the
            // stretch from 1 to 2, which ends at longitude 9.202.
            Run("tap BtnAvanti");
            Assert.Equal("▲ 1", Text(Resource.Id.lblIniz) + " " + Text(Resource.Id.lblFine));
            Run("tap BtnAvanti");
            Assert.Equal("1 2", Text(Resource.Id.lblIniz) + " " + Text(Resource.Id.lblFine));
            Assert.Equal("45.10000°|9.20200°", Text(Resource.Id.txtFine));
            // BtnIndietro steps back one leg. From leg 1 it returns to the whole route, ▲ to 10,
            // and one more tap closes the chart.
            Run("tap BtnIndietro");
            Assert.Equal("▲ 1", Text(Resource.Id.lblIniz) + " " + Text(Resource.Id.lblFine));
            Run("tap BtnIndietro");
            Assert.Equal("▲ 10", Text(Resource.Id.lblIniz) + " " + Text(Resource.Id.lblFine));
            Assert.Contains("screen MainActivity", Run("tap BtnIndietro"));
        }

        [Fact]
        public void UnitToggleOnTheChartIsKeptForTheNextStart()
        {
            OpenRouteChart();
            // GraphicAltimeterPro is not set here, so the overlay button is hidden.
            Assert.Contains("BtnDouble (gone)", Run("show"));
            Run("tap BtnMFunit");
            Assert.Equal("786m", Text(Resource.Id.txtDist));
            // Two backs close the chart and then the main screen. The next Start reads the unit
            // saved by the toggle.
            Run("back", "back");
            Start();
            Assert.Equal("m", ModMain.MinitUnit);
        }

        [Fact]
        public void DailyElevationCountGrowsByTheHeightsFetched()
        {
            Start();
            for (int i = 0; i <= 6; i++)
                Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "map {0} {1}", 46 + i * 0.015, 7 + i * 0.015));
            Run("tap BtnRoute");
            Until(() => ModMain.ElevationNrPoints == 61);
            // Two batches: 51 heights, then 11 from the last sample of the first on.
            Assert.Equal(62, ModMain.MinitNumSonar);
        }

        [Fact]
        public void RouteTouchedTwiceInOnePlaceStillCharts()
        {
            Start();
            // The first two touches are the same point, which gives a leg of zero length. The
            // chart still has two legs and ends at the third touch.
            Run("map 45.1 9.2", "map 45.1 9.2", "map 45.12 9.25", "tap BtnRoute");
            Until(() => Text(Resource.Id.lblFine) == "2");
            Assert.Equal("45.12000°|9.25000°", Text(Resource.Id.txtFine));
        }

        [Fact]
        public void BackgroundToggles()
        {
            OpenRouteChart();
            // The chart opens with AltimtFonda2 as its background, and BtnSfondo switches it to
            // AltimtFonda1.
            Assert.Contains("myChart [background AltimtFonda2]", Run("show"));
            Run("tap BtnSfondo");
            Assert.Contains("myChart [background AltimtFonda1]", Run("show"));
        }

        [Fact]
        public void OverlayChartOnlyForTheProVersion()
        {
            Start();
            // The pro flag is set after Start, so it takes effect on the chart opened below. That
            // chart has both GPS fixes and a map route to lay over each other.
            ModMain.GraphicAltimeterPro = true;
            Run("gps 45.1 9.2 300", "gps 45.1 9.201 302", "map 45.1 9.2", "map 45.1 9.205", "tap BtnChart");
            Assert.Contains("BtnMFunit (gone)", Run("show"));
            Run("tap BtnDouble");
            // Tapping BtnDouble ends up writing Dublchart as true into myAttrs. After that the
            // button is hidden.
            Until(() => ModMain.myAttrs.Contains("<Dublchart>true</Dublchart>"));
            Assert.Contains("BtnDouble (gone)", Run("show"));
        }

        [Fact]
        public void FailingElevationServiceShowsTheMessage()
        {
            Start();
            // With the network off, the elevation request for the route fails, and the chart
            // screen shows the message view instead.
            Run("net off", "map 45.1 9.2", "map 45.1 9.21", "tap BtnRoute");
            Until(() => Device.Top.FindViewById<TextView>(Resource.Id.msgText).Visibility == Android.Views.ViewStates.Visible);
            Assert.StartsWith("Elevation data could not be loaded", Text(Resource.Id.msgText));
        }
    }
}
