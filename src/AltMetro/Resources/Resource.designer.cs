// Resource ids of the app, as Xamarin's build would generate them from Resources/ (checked in,
// since the Android build does not run here).
namespace AltMetro
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int AltimtFonda1 = 0x7f020000;
			public const int AltimtFonda2 = 0x7f020001;
		}

		public partial class Layout
		{
			public const int AboutLayout = 0x7f030000;
			public const int activity_chart = 0x7f030001;
			public const int CustomView = 0x7f030002;
			public const int Main = 0x7f030003;
			public const int viewfragment0 = 0x7f030004;
			public const int viewfragment1 = 0x7f030005;
			public const int viewfragment2 = 0x7f030006;
		}

		public partial class String
		{
			public const int Chart8 = 0x7f040000;
			public const int degmminsec_start = 0x7f040001;
			public const int DewPoint = 0x7f040002;
			public const int Est = 0x7f040003;
			public const int feet = 0x7f040004;
			public const int grado_g = 0x7f040005;
			public const int gradominutisecondi = 0x7f040006;
			public const int km = 0x7f040007;
			public const int kmhh = 0x7f040008;
			public const int knots = 0x7f040009;
			public const int lblAbout = 0x7f04000a;
			public const int lblDis = 0x7f04000b;
			public const int lblDst = 0x7f04000c;
			public const int lblEle = 0x7f04000d;
			public const int lblpend = 0x7f04000e;
			public const int lblRouteChart = 0x7f04000f;
			public const int lblSpd = 0x7f040010;
			public const int lblTotKmMi = 0x7f040011;
			public const int lblTrueChart = 0x7f040012;
			public const int metro = 0x7f040013;
			public const int miglia = 0x7f040014;
			public const int miglia_marine = 0x7f040015;
			public const int mpsec = 0x7f040016;
			public const int msgTrackData1 = 0x7f040017;
			public const int Nord = 0x7f040018;
			public const int Ovest = 0x7f040019;
			public const int radiant = 0x7f04001a;
			public const int Sud = 0x7f04001b;
			public const int TitlePosition = 0x7f04001c;
			public const int TitleRoute = 0x7f04001d;
			public const int TitleSensors = 0x7f04001e;
			public const int UnitFeetG = 0x7f04001f;
			public const int UnitMeterG = 0x7f040020;
			public const int UnitMileG = 0x7f040021;
			public const int UnitYardG = 0x7f040022;
			public const int vAbs = 0x7f040023;
			public const int vAltitude = 0x7f040027;
			public const int vDepth = 0x7f040024;
			public const int vRel = 0x7f040025;
			public const int yard = 0x7f040026;
		}

		public partial class Id
		{
			public const int altFine = 0x7f050000;
			public const int altIniz = 0x7f050001;
			public const int BarometerTitle = 0x7f050002;
			public const int BtnAbout = 0x7f050003;
			public const int BtnAvanti = 0x7f050004;
			public const int BtnChart = 0x7f050005;
			public const int BtnDouble = 0x7f050006;
			public const int BtnIndietro = 0x7f050007;
			public const int BtnMFunit = 0x7f050008;
			public const int BtnRoute = 0x7f050009;
			public const int BtnSfondo = 0x7f05000a;
			public const int DataPointTitle = 0x7f05000b;
			public const int DataRouteTitle = 0x7f05000c;
			public const int imageView1 = 0x7f05000d;
			public const int lblAboutText = 0x7f05000e;
			public const int LblAbsHumidity = 0x7f05000f;
			public const int LblActAltitude = 0x7f050010;
			public const int lblAppTotalStationLink = 0x7f050011;
			public const int lblDisl = 0x7f050012;
			public const int lblDist = 0x7f050013;
			public const int lblFine = 0x7f050014;
			public const int lblGPSConverterLink = 0x7f050015;
			public const int LblHumidity = 0x7f050016;
			public const int lblIniz = 0x7f050017;
			public const int lblMatrixCalculusLink = 0x7f050018;
			public const int lblPend = 0x7f050019;
			public const int lblPilotOfBoatLink = 0x7f05001a;
			public const int lblSped = 0x7f05001b;
			public const int lblTrueD = 0x7f05001c;
			public const int lblTrueL = 0x7f05001d;
			public const int lblWorldWeatherLink = 0x7f05001e;
			public const int map = 0x7f05001f;
			public const int msgText = 0x7f050020;
			public const int myChart = 0x7f050021;
			public const int PnlAbsHumidity = 0x7f050022;
			public const int PnlHumidity = 0x7f050023;
			public const int pnlMessage = 0x7f050024;
			public const int PnlPressure = 0x7f050025;
			public const int PnlTemperature = 0x7f050026;
			public const int Text1 = 0x7f050027;
			public const int Text2 = 0x7f050028;
			public const int TxtAbsHumidity = 0x7f050029;
			public const int TxtActAltitude = 0x7f05002a;
			public const int TxtActDist = 0x7f05002b;
			public const int TxtActSpeed = 0x7f05002c;
			public const int TxtActTime = 0x7f05002d;
			public const int TxtActUnits = 0x7f05002e;
			public const int TxtAvgRoute = 0x7f05002f;
			public const int TxtAvgSpeed = 0x7f050030;
			public const int TxtAvgWind = 0x7f050031;
			public const int txtDisl = 0x7f050032;
			public const int txtDist = 0x7f050033;
			public const int txtFine = 0x7f050034;
			public const int TxtHumidity = 0x7f050035;
			public const int txtIniz = 0x7f050036;
			public const int TxtLatitudes = 0x7f050037;
			public const int TxtLatStart = 0x7f050038;
			public const int TxtLongitude = 0x7f050039;
			public const int TxtLongStart = 0x7f05003a;
			public const int txtPend = 0x7f05003b;
			public const int TxtPressure = 0x7f05003c;
			public const int txtSped = 0x7f05003d;
			public const int TxtTemperature = 0x7f05003e;
			public const int TxtTotDist = 0x7f05003f;
			public const int txtTrueD = 0x7f050040;
			public const int txtTrueL = 0x7f050041;
			public const int TxtTrueRoute = 0x7f050042;
			public const int TxtTrueWind = 0x7f050043;
			public const int UniActDist = 0x7f050044;
			public const int UniActSpeed = 0x7f050045;
			public const int UniActTime = 0x7f050046;
			public const int UniAvgRoute = 0x7f050047;
			public const int UniAvgSpeed = 0x7f050048;
			public const int UniTotDist = 0x7f050049;
			public const int UniTrueRoute = 0x7f05004a;
			public const int viewPager = 0x7f05004b;
			public const int waitBar = 0x7f05004c;
		}
	}
}
