/*
 * Exercises the app's web-backed services and two smaller pieces. The services are the magnetic
 * declination and the elevation of a single point or of samples along a path. The smaller pieces
 * are the About screen's link and the list adapter. The service calls run asynchronously, and
 * results appear in static ModMain fields that Until polls for.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using MelraRen;
using Xunit;

namespace AltMetro.Tests
{
    public class ServiceTests : Phone
    {
        [Fact]
        public void AboutShowsTheVersionAndALinkFallsBackToTheWeb()
        {
            Start();
            Run("tap BtnAbout");
            // The version text comes from the assembly the app is run from.
            Assert.Equal("Version nr: 1.0", Text(Resource.Id.lblAboutText));
            string shown = Run("tap lblPilotOfBoatLink");
            // The phone has no store app: the link opens the web page instead.
            Assert.Contains("view http://play.google.com/store/apps/details?id=", shown);
            // After opening the link, the phone returns to the main screen.
            Assert.Contains("screen MainActivity", shown);
        }

        [Fact]
        public void DeclinationFollowsThePosition()
        {
            Start();
            Run("gps 45 9 100");
            // The first fix with an altitude starts a declination request, and RequestOk turns
            // true once it has been answered.
            Until(() => ModMain.nordMagnetic.RequestOk);
            Assert.True(ModMain.magnDecl < 0);
            // The position is set directly and the request is repeated. The sign of magnDecl
            // differs between the two places.
            ModMain.geoPointP = new PointLocation(40, -100, 0);
            ModMain.nordMagnetic.GetNorthMagnetic();
            Until(() => ModMain.nordMagnetic.RequestOk);
            Assert.True(ModMain.magnDecl > 0);
        }

        [Fact]
        public void SingleElevationAnswersThePointOrTheMarker()
        {
            Start();
            // The point 31.5, 35.5 lies more than 400 m below sea level. Without markerAltitude
            // set, the answer sets ElevtPointLoaded.
            new SingleElevation().getElevation(new PointLocation(31.5, 35.5, 0));
            Until(() => ModMain.ElevtPointLoaded);
            Assert.True(ModMain.ElevationPosition < -400);
            Assert.False(ModMain.markerAltitudeLoaded);

            // With markerAltitude set, the answer goes to markerAltitudeLoaded instead, and
            // ElevtPointLoaded stays false.
            ModMain.markerAltitude = true;
            new SingleElevation().getElevation(new PointLocation(45.1, 9.2, 0));
            Until(() => ModMain.markerAltitudeLoaded);
            Assert.True(ModMain.ElevationPosition > 0);
            Assert.False(ModMain.ElevtPointLoaded);
        }

        [Fact]
        public void FailedSingleElevationDropsTheMarker()
        {
            Start();
            ModMain.markerAltitude = true;
            Run("net off");
            new SingleElevation().getElevation(new PointLocation(45.1, 9.2, 0));
            // A failed request sets ElevtPointLoadKo and also clears markerAltitude.
            Until(() => ModMain.ElevtPointLoadKo);
            Assert.False(ModMain.markerAltitude);
        }

        [Fact]
        public void PathElevationsAreSampledAlongThePath()
        {
            Start();
            // The index and the array of points to fill are set before getPathElevations. Five
            // points are requested to match the five slots.
            ModMain.ElevationPointInd = 0;
            ModMain.ElevationPointG = Enumerable.Range(0, 5).Select(i => new PointLocation()).ToArray();
            new MultiElevations().getPathElevations(new PointLocation(45.1, 9.2, 0), new PointLocation(45.3, 9.4, 0), 5);
            Until(() => ModMain.ElevationsLoaded);
            Assert.Equal(5, ModMain.ElevationNrPoints);
            Assert.Equal(5, ModMain.ElevationPointG.Select(p => p.Altitude).Distinct().Count());
        }

        [Fact]
        public void AdapterRowsShowTheirItems()
        {
            Start();
            var items = new List<TableItem>
            {
                new TableItem { Heading = "Ridge", SubHeading = "1200 m" },
                new TableItem { Heading = "Lake", SubHeading = "300 m" }
            };
            // A null convertView makes GetView build a new row.
            var adapter = new ViewScreenAdapter(Device.Top, items);
            Android.Views.View row = adapter.GetView(0, null, null);
            Assert.Equal("Ridge", row.FindViewById<TextView>(Resource.Id.Text1).Text);
            // A row that is used again shows the new item only.
            Assert.Same(row, adapter.GetView(1, row, null));
            Assert.Equal("Lake", row.FindViewById<TextView>(Resource.Id.Text1).Text);
            Assert.Equal("300 m", row.FindViewById<TextView>(Resource.Id.Text2).Text);
            // Count is the number of items passed in.
            Assert.Equal(2, adapter.Count);
        }
    }
}
