/*
 * Keeps the app's shared state in ModMain up to date from the barometer, thermometer and
 * hygrometer, GPS fixes and map taps. OnCreate first resets ModMain and registers the sensors. It
 * then builds the pager of data pages, asks for the map, hooks up the buttons and starts fused
 * location updates. Each sensor reading or location fix writes its values into ModMain and then
 * has the adapter refresh its pages. Map taps build a planned route, and the route and chart
 * buttons open AltmtActivity with a flag saying which route to chart. OnPause saves the data, and
 * OnDestroy stops the updates that OnCreate started.
 */
using System;
using Android.App;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Hardware;
using Android.Locations;
using Android.OS;
using Android.Support.V4.View;
using Android.Widget;
using MelraRen;

namespace AltMetro
{
    [Activity(Label = "AltMetro", MainLauncher = true)]
    public class MainActivity : Android.Support.V4.App.FragmentActivity, IOnMapReadyCallback, ISensorEventListener
    {
        private ViewPager viewPager;
        private DataPagerAdapter adapter;
        private SensorManager sensorManager;
        private FusedLocationProviderClient locationClient;
        private FusedLocationProviderCallback locationCallback;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Main);

            ModUtil.SetGlobal();
            ModUtil.Get_Data();
            ModMain.dimWidth = Resources.DisplayMetrics.WidthPixels;
            ModMain.dimHeight = Resources.DisplayMetrics.HeightPixels;
            // geopoints holds the points tapped on the map, up to nvirtMax, counted by numPoints;
            // geopointn holds the GPS fixes, up to nroutMax, counted by numPointn.
            ModMain.geopoints = new PointLocation[ModMain.nvirtMax];
            ModMain.geopointn = new PointLocation[ModMain.nroutMax];
            // Until the first fix the start and the current position are 0,0 at sea level.
            ModMain.geoPoint0 = new PointLocation(0, 0, 0);
            ModMain.geoPointP = new PointLocation(0, 0, 0);
            // NaN means no known altitude; it stays so until a fix that carries one arrives.
            ModMain.myAltitude = double.NaN;
            ModMain.datestart = DateTime.Now;
            ModMain.nordMagnetic = new NordMagnetico();

            sensorManager = (SensorManager)GetSystemService(SensorService);
            // Each flag is true only when the device has the sensor and the listener was
            // registered, and these flags decide whether the sensor page is shown.
            ModMain.sensorTemperature = StartSensor(SensorType.AmbientTemperature);
            ModMain.sensorPressure = StartSensor(SensorType.Pressure);
            ModMain.sensorHumidity = StartSensor(SensorType.RelativeHumidity);

            DataClass data = new DataClass();
            data.Title[0] = Resources.GetString(Resource.String.TitlePosition);
            data.Title[1] = Resources.GetString(Resource.String.TitleRoute);
            data.Title[2] = Resources.GetString(Resource.String.TitleSensors);
            // The sensor page binds views that only its own layout has, so without sensors it is
            // left out.
            if (!(ModMain.sensorTemperature || ModMain.sensorPressure || ModMain.sensorHumidity)) data.NumPages = 2;
            viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);
            adapter = new DataPagerAdapter(SupportFragmentManager, data);
            viewPager.Adapter = adapter;
            // actDataFrame follows the index of the page on screen.
            viewPager.PageSelected += (sender, e) => ModMain.actDataFrame = e.Position;

            ((SupportMapFragment)SupportFragmentManager.FindFragmentById(Resource.Id.map)).GetMapAsync(this);

            FindViewById<Button>(Resource.Id.BtnRoute).Click += new EventHandler(this.BtnRoute_Click);
            FindViewById<Button>(Resource.Id.BtnChart).Click += new EventHandler(this.BtnChart_Click);
            FindViewById<Button>(Resource.Id.BtnAbout).Click += (sender, e) => StartActivity(typeof(AboutActivity));

            locationClient = LocationServices.GetFusedLocationProviderClient(this);
            locationCallback = new FusedLocationProviderCallback(this);
            locationClient.RequestLocationUpdatesAsync(new LocationRequest(), locationCallback);
        }

        protected override void OnPause()
        {
            base.OnPause();
            ModUtil.SaveData();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removal must get the same callback instance that was registered in OnCreate, which
            // is why it is kept in a field.
            locationClient.RemoveLocationUpdatesAsync(locationCallback);
            sensorManager.UnregisterListener(this);
        }

        private bool StartSensor(SensorType type)
        {
            Sensor sensor = sensorManager.GetDefaultSensor(type);
            // The && skips registration when there is no such sensor, so false means either no
            // sensor or a refused registration.
            return sensor != null && sensorManager.RegisterListener(this, sensor, SensorDelay.Normal);
        }

        public void OnSensorChanged(SensorEvent e)
        {
            // Only these three types are registered, so any other event is taken as humidity; each
            // reads only the first value.
            if (e.Sensor.Type == SensorType.AmbientTemperature)
                ModMain.temperature = e.Values[0];
            else if (e.Sensor.Type == SensorType.Pressure)
                ModMain.pressure = e.Values[0];
            else
                ModMain.humidity = e.Values[0];
            adapter.NotifyDataSetChanged();
        }

        public void HandleLocationResult(Location location)
        {
            // The previous fix is kept to measure the step to the new one.
            PointLocation previous = ModMain.geoPointP;
            ModMain.geoPointP = ModUtil.LoadLocation(location);
            ModMain.myAltitude = location.HasAltitude ? location.Altitude : double.NaN;
            // No stored fix means this is the first: it becomes the start point, the start time is
            // reset and magnetic north is computed.
            if (ModMain.numPointn == 0)
            {
                ModMain.geoPoint0 = ModMain.geoPointP;
                ModMain.datestart = DateTime.Now;
                ModMain.nordMagnetic.GetNorthMagnetic();
            }
            else
            {
                // The LatLng form gives 0, not NaN, for two fixes at the same place.
                ModMain.totDistance += ModUtil.GeoDistance(ModUtil.LoadPointLocation(previous), ModUtil.LoadPointLocation(ModMain.geoPointP));
                ModMain.truerout = ModUtil.GeoAzimut(previous, ModMain.geoPointP);
            }
            // Once nroutMax fixes are stored, later fixes still add to the distance and speeds but
            // are no longer recorded.
            if (ModMain.numPointn < ModMain.nroutMax)
            {
                ModMain.geopointn[ModMain.numPointn] = ModMain.geoPointP;
                ModMain.numPointn++;
            }
            ModMain.actSpeed = location.Speed;
            // Mean speed is the total distance over the seconds since the start, e.g. 600 over 120
            // s gives 5 per second.
            ModMain.avgSpeed = ModMain.totDistance / DateTime.Now.Subtract(ModMain.datestart).TotalSeconds;
            ModMain.PhonePointChanged = true;
            adapter.NotifyDataSetChanged();
        }

        public void HandleProviderEnabled()
        {
            ModMain.GPSdisabled = false;
        }

        public void HandleProviderDisabled()
        {
            ModMain.GPSdisabled = true;
        }

        public void OnMapReady(GoogleMap map)
        {
            map.MapClick += (sender, e) =>
            {
                // Taps past nvirtMax points are ignored, and no marker is added for them.
                if (ModMain.numPoints >= ModMain.nvirtMax) return;
                ModMain.geopoints[ModMain.numPoints] = new PointLocation(e.Point.Latitude, e.Point.Longitude, 0);
                ModMain.numPoints++;
                map.AddMarker(new MarkerOptions().SetPosition(e.Point));
                if (ModMain.numPoints > 1)
                {
                    // The chart measures the last two route points to choose its sampling.
                    ModMain.geopunto1 = ModMain.geopoints[ModMain.numPoints - 2];
                    ModMain.geopunto2 = ModMain.geopoints[ModMain.numPoints - 1];
                }
                // Set on every accepted tap, including the first one.
                ModMain.ElevationsRoutOk = true;
            };
        }

        private void BtnRoute_Click(object sender, EventArgs e)
        {
            // A route chart needs at least two tapped points.
            if (ModMain.numPoints < 2) return;
            ModMain.ChartVirtRoute = true;
            StartActivity(typeof(AltmtActivity));
        }

        private void BtnChart_Click(object sender, EventArgs e)
        {
            // The measured chart needs at least two stored fixes.
            if (ModMain.numPointn < 2) return;
            ModMain.ChartTrueRoute = true;
            StartActivity(typeof(AltmtActivity));
        }
    }
}
