/*
 * Holds the app's shared state as static fields: fixed limits, screen size, initial settings,
 * elevation and route point arrays, route and speed figures, locale and number-format objects,
 * sensor readings, chart range values and a licence key. The class has no methods, so other code
 * reads and writes these fields directly. Reference fields start as null, numbers as zero and
 * bools as false until some caller sets them. The only fields given values here are the constants,
 * timMLine, numTotSonar and myLicenceKey.
 */
using System;
using Android.Gms.Maps.Model;
using Android.Views;

namespace AltMetro
{
    /// <summary>
    /// Being static, the class is never instantiated, so each field has one value for the whole
    /// process. Its non-const initializers run once, before the class is first used.
    /// </summary>
    static class ModMain
    {
        /// <summary>
        /// These are const, so referencing code compiles the values 100 and 6000 into itself, and a
        /// change takes effect only when that code is rebuilt.
        /// </summary>
        public const int nvirtMax = 100;
        public const int nroutMax = 6000;

        public static bool GraphicAltimeterPro;                      //Bool Pro or Free version
        public static int dimWidth;                                  //screen dimensions px
        public static int dimHeight;
        public static int ddpWidth;
        public static int ddpHeight;

        public static string MInitDegree;                          //Initial parameters
        public static string MinitUnit;
        public static double MinitVolume;
        public static double MinitDistance;
        public static string MinitSpeed;
        public static bool MinitSonar;
        public static int MinitNumSonar;
        public static string MinitDatSonar;
        public static bool MinitGPSon;
        public static bool MinitCentr;
        public static bool MinitTemp;
        public static bool BritUnits;

        public static int ElevationNrXpoint;                     //Elevation parametri
        public static int ElevationPointInd;
        public static int ElevationPointNum;
        /// <summary>
        /// Starts null, and the elevation counts below start at zero, so code using the array must
        /// wait until it has been allocated.
        /// </summary>
        public static MelraRen.PointLocation[] ElevationPointG;
        public static double[] ElevationElvnum;
        public static double ElevationDistance;
        public static int ElevationNrPoints;

        public static bool ElevationsLoaded;
        public static bool ElevationsLoadKo;
        public static bool ElevtPointLoaded;
        public static bool ElevtPointLoadKo;
        public static bool ElevationsAltimt;
        public static bool ElevationsRoutOk;
        public static double ElevationPosition;

        public static bool PhonePointChanged;                        //phone poing change to rebuild myGeocoding

        public static bool markerAltitude;                           //marker altitudine
        public static int markerNumber;
        public static bool markerAltitudeLoaded;

        /// <summary>
        /// This and the two arrays below start null, and their counts numPoints, numPointn and
        /// num_punti start at zero. Each count and its array are separate fields, so code that
        /// indexes an array has to keep it in step with its count.
        /// </summary>
        public static MelraRen.PointLocation[] geopoints;         //Route Record
        public static MelraRen.PointLocation[] geopointn;         //Route Virtual
        public static MelraRen.PointLocation[] geo_punto;         //Route Real and new Point2D for gmap.addPolyline --> altPoint[]

        public static MelraRen.BoatParam myParametri;
        public static MelraRen.NordMagnetico nordMagnetic;
        public static MelraRen.PointLocation geoPoint0;
        public static MelraRen.PointLocation geoPointP;
        public static MelraRen.PointLocation geoPoint1;
        public static MelraRen.PointLocation geopunto1;
        public static MelraRen.PointLocation geopunto2;

        public static int numPoints;
        public static int numPointn;
        public static int num_punti;
        public static double dist_reale;
        public static double dislivello;
        public static double myAltitude;

        /// <summary>
        /// These are the WGS84 polar and equatorial Earth radii in metres. ragmed is a plain static
        /// with no initializer, so it stays 0 until some code assigns it.
        /// </summary>
        public const double ragmin = 6356752.314245;                 //    --> Geografia Route Virtual Point
        public const double ragmax = 6378137;
        public static double ragmed;

        // =================================================================
        public static bool mainStart;                                // MetroMap start main


        // =================================================================
        public static string cCulture;                        // lingua di sistema
        public static string codeLang;
        /// <summary>
        /// These locale and format objects stay null until set, so number formatting that reads
        /// them must run after they are assigned.
        /// </summary>
        public static Java.Util.Locale cLocale;
        public static System.Globalization.CultureInfo cultInfo;
        public static System.Globalization.NumberFormatInfo numbInfo;

        // =================================================================
        public static bool playStore;                         //if present googlePlayStore
        public static bool mainPause;                         // stop Timer for display
        public static bool fromMemory;
        public static bool loadMemory;
        public static bool indebug;
        public static bool GPSdisabled;
        public static bool locationGPS;

        public static bool VirtRouteReal;                             //Is Real or Virtual Route Record
        public static string VirtRouteName;
        public static string VirtRouteNote;
        public static int VirtRutPoints;

        public static bool ChartTrueRoute;                      //True Virtual Route Chart
        public static bool ChartVirtRoute;                      //True Virtual Route Chart

        public static MelraRen.RoutePoints VirtDataRoute;

        // =================================================================
        public static bool menuEnabl;                         //Display function

        public static double route_diff;
        public static double actDistance;
        public static double ancDistance;
        public static double totDistance;
        public static double actSpeed;
        public static double avgSpeed;
        public static double truerout;
        public static double precrout;
        public static double magnDecl;

        public static bool newParams;
        public static bool depthWarn;
        public static bool dataViews;
        /// <summary>
        /// An unassigned DateTime holds DateTime.MinValue, so elapsed-time maths done before these
        /// are set would give a huge span.
        /// </summary>
        public static DateTime datestart;
        public static DateTime datepoint;

        public static int actDataFrame;

        public static bool sensorTemperature;
        public static double temperature;
        public static bool sensorPressure;
        public static double pressure;
        public static bool sensorHumidity;
        public static double humidity;

        public static MelraRen.PointLocation[] Points_chart;
        /// <summary>
        /// This is a mutable static starting at 3 rather than a const, so its value can change at
        /// runtime.
        /// </summary>
        public static int timMLine = 3;                        // vedi Route
        public static int StepvalPoint;
        public static int TotalnrPoint;
        public static double ElevatnPoint;
        public static double Distanza_tot;

        public static bool trueChart;
        public static int inizChart;
        public static int fineChart;
        public static string totPercorso;
        public static string totDislivello;
        public static string pendenza;

        // =================================================================
        public static string myAttrs;                               // view animation
        /// <summary>
        /// Unlike nvirtMax and nroutMax this is not const, so its initial 9600 can be changed at
        /// runtime.
        /// </summary>
        public static int numTotSonar = 9600;                         // Sonar MAX

        /// <summary>
        /// Built once during static initialization by passing Unify the four key parts and the
        /// index order 0, 1, 2, 3, so the parts are taken in the order listed. If Unify throws, the
        /// failure surfaces as a type initialization error when ModMain is first accessed.
        /// </summary>
        public static string myLicenceKey = Xamarin.InAppBilling.Utilities.Security.Unify(
         new[] {
"YOUR_LICENSE_KEY_PART_1",
"YOUR_LICENSE_KEY_PART_2",
"YOUR_LICENSE_KEY_PART_3",
"YOUR_LICENSE_KEY_PART_4" },
         new[] { 0, 1, 2, 3 });
    }
}
