/*
 * Shows live navigation and sensor readings on swipeable pages. DataPagerAdapter creates one
 * DataFragment per page and passes the page index and its title in the fragment's arguments. When
 * a page's view is created, the fragment inflates the layout for that index, binds the widgets
 * into static fields and fills them from the shared ModMain state through LoadData. Page 0 shows
 * start and current coordinates, altitude and distances; page 1 shows elapsed time, speeds and
 * routes; later pages show temperature, pressure and humidity. Later refreshes go through the
 * adapter's GetItemPosition, which calls Update and so LoadData again on the same static widgets.
 */
using System;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Widget;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4;
using Xamarin.InAppBilling;
using Android.Content.Res;
using Android.Locations;
using Android.Util;
using Android.Hardware;
using System.Timers;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Views.Animations;
using Android.Animation;
using Android.Preferences;
using Android.Media;
using Android.Net;
using Java.Net;
using Android.Support.V4.Content;
using Android.Support.Annotation;
using System.Runtime.Remoting.Contexts;
using Android.App;


namespace AltMetro
{
	class DataFragment : Android.Support.V4.App.Fragment, IUpdateable
	{

		
		// New instance
		public static DataFragment NewInstance(int frame, string[] data)
		{
			// The page index and its title travel in the arguments Bundle, so they are available
			// again in OnCreateView. data must hold an entry at index frame, or the indexing
			// throws before the fragment is built.
			var fragment = new DataFragment();
			var args = new Bundle();
			args.PutInt(position, frame);
			args.PutString(titletxt, data[frame]);
			fragment.Arguments = args;

			return fragment;
		}

		public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			// A missing index falls back to 1, the route page.
			int frame = Arguments.GetInt(position, 1);

			// Frame 0 and frame 1 have their own layouts, and any other index gets viewfragment2.
			// Each branch binds controls before LoadData, because LoadData writes straight into
			// the fields that LoadControls sets.
			if (frame == 0)
			{
				myView0 = inflater.Inflate(Resource.Layout.viewfragment0, container, false);
				LoadControls(frame, ref myView0);
				LoadData(frame);
				return myView0;
			}
			else if (frame == 1)
			{
				myView1 = inflater.Inflate(Resource.Layout.viewfragment1, container, false);
				LoadControls(frame, ref myView1);
				LoadData(frame);
				return myView1;
			}
			else if (ModMain.sensorHumidity | ModMain.sensorTemperature | ModMain.sensorPressure )
			{
				myView2 = inflater.Inflate(Resource.Layout.viewfragment2, container, false);
				LoadControls(frame, ref myView2);
				LoadData(frame);
				return myView2;
			}
			else
			{
				myView2 = inflater.Inflate(Resource.Layout.viewfragment2, container, false);
				LoadControls(frame, ref myView2);
				LoadData(frame);
				return myView2;
			}
		}

		/// <summary>
		/// Looks up the widgets of the inflated layout and stores them in the static fields. The
		/// title comes from the arguments that NewInstance wrote. Only frames 0, 1 and 2 bind
		/// anything.
		/// </summary>
		private void LoadControls(int frame, ref Android.Views.View myView)
		{
			string title = Arguments.GetString(titletxt, "");
			
			if (frame == 0)
			{
				DataPointTitle = myView.FindViewById<TextView>(Resource.Id.DataPointTitle);
				DataPointTitle.Text = title;
				TxtLatStart = myView.FindViewById<TextView>(Resource.Id.TxtLatStart);
				TxtLongStart = myView.FindViewById<TextView>(Resource.Id.TxtLongStart);
				TxtLatitudes = myView.FindViewById<TextView>(Resource.Id.TxtLatitudes);
				TxtLongitude = myView.FindViewById<TextView>(Resource.Id.TxtLongitude);
				LblActAltitude = myView.FindViewById<TextView>(Resource.Id.LblActAltitude);
				TxtActAltitude = myView.FindViewById<TextView>(Resource.Id.TxtActAltitude);
				TxtActUnits = myView.FindViewById<TextView>(Resource.Id.TxtActUnits);
				TxtTotDist = myView.FindViewById<TextView>(Resource.Id.TxtTotDist);
				UniTotDist = myView.FindViewById<TextView>(Resource.Id.UniTotDist);
				TxtActDist = myView.FindViewById<TextView>(Resource.Id.TxtActDist);
				UniActDist = myView.FindViewById<TextView>(Resource.Id.UniActDist);
			}
			else if (frame == 1)
			{
				DataRouteTitle = myView.FindViewById<TextView>(Resource.Id.DataRouteTitle);
				DataRouteTitle.Text = title;
				TxtActTime = myView.FindViewById<TextView>(Resource.Id.TxtActTime);
				UniActTime = myView.FindViewById<TextView>(Resource.Id.UniActTime);
				TxtActSpeed = myView.FindViewById<TextView>(Resource.Id.TxtActSpeed);
				UniActSpeed = myView.FindViewById<TextView>(Resource.Id.UniActSpeed);
				TxtAvgSpeed = myView.FindViewById<TextView>(Resource.Id.TxtAvgSpeed);
				UniAvgSpeed = myView.FindViewById<TextView>(Resource.Id.UniAvgSpeed);

				TxtTrueRoute = myView.FindViewById<TextView>(Resource.Id.TxtTrueRoute);
				TxtTrueWind = myView.FindViewById<TextView>(Resource.Id.TxtTrueWind);
				UniTrueRoute = myView.FindViewById<TextView>(Resource.Id.UniTrueRoute);

				TxtAvgRoute = myView.FindViewById<TextView>(Resource.Id.TxtAvgRoute);
				TxtAvgWind = myView.FindViewById<TextView>(Resource.Id.TxtAvgWind);
				UniAvgRoute = myView.FindViewById<TextView>(Resource.Id.UniAvgRoute);
			}
			else if (frame == 2)
			{
				// The panels are kept alongside their text views so that LoadData can hide or show
				// a whole row per sensor.
				BarometerTitle = myView.FindViewById<TextView>(Resource.Id.BarometerTitle);
				BarometerTitle.Text = title;
				PnlTemperature = myView.FindViewById<LinearLayout>(Resource.Id.PnlTemperature);
				TxtTemperature = myView.FindViewById<TextView>(Resource.Id.TxtTemperature);
				PnlPressure = myView.FindViewById<LinearLayout>(Resource.Id.PnlPressure);
				TxtPressure = myView.FindViewById<TextView>(Resource.Id.TxtPressure);
				PnlHumidity = myView.FindViewById<LinearLayout>(Resource.Id.PnlHumidity);
				TxtHumidity = myView.FindViewById<TextView>(Resource.Id.TxtHumidity);
				PnlAbsHumidity = myView.FindViewById<LinearLayout>(Resource.Id.PnlAbsHumidity);
				TxtAbsHumidity = myView.FindViewById<TextView>(Resource.Id.TxtAbsHumidity);
				LblHumidity = myView.FindViewById<TextView>(Resource.Id.LblHumidity);
				LblAbsHumidity = myView.FindViewById<TextView>(Resource.Id.LblAbsHumidity);
			}
		}
		

		public void LoadData(int frame)
		{
			// Every value is read from ModMain at call time, so calling this again simply redraws
			// the current state.
			if (frame == 0)
			{
				////// Pagina 1 Goto ///////////////
				TxtLatStart.Text = ModUtil.DegreeConvert(ModMain.geoPoint0.Latitude, "0.000000");
				TxtLongStart.Text = ModUtil.DegreeConvert(ModMain.geoPoint0.Longitude, "0.000000");

				TxtLatitudes.Text = ModUtil.DegreeConvert(ModMain.geoPointP.Latitude, "0.000000");
				TxtLongitude.Text = ModUtil.DegreeConvert(ModMain.geoPointP.Longitude, "0.000000");


				if (Double.IsNaN(ModMain.myAltitude))
				{
					TxtActAltitude.Text = "";
					TxtActUnits.Text = "";
					// With no altitude available the altitude difference is cleared, so the slant
					// distance below is the horizontal distance.
					ModMain.dislivello = 0.0;
				}
				else
				{
					// The label says depth below zero and altitude from zero up.
					if (ModMain.myAltitude < 0.0)
					{
						LblActAltitude.Text = ModUtil.StringLoader("vDepth");
					}
					else
					{
						LblActAltitude.Text = ModUtil.StringLoader("vAltitude");
					}
					TxtActAltitude.Text = ModUtil.Unit_Convert(ModMain.myAltitude, "0");
					TxtActUnits.Text = ModUtil.UnitDisplay(ModMain.MinitUnit);
					ModMain.dislivello = ModMain.geoPointP.Altitude - ModMain.geoPoint0.Altitude;
				}
			
				// The stored value is the horizontal leg between the current point and the start
				// point; the altitude difference set above is the vertical leg.
				ModMain.dist_reale = ModUtil.GeoDistance(ModMain.geoPointP, ModMain.geoPoint0);
					
				// Only a zero horizontal distance and a zero altitude difference together give 0;
				// with one leg at 0 the hypotenuse below is the other leg.
				if (ModMain.dist_reale == 0 && ModMain.dislivello == 0)
				{
					ModMain.ancDistance = 0.0;
				}
				else
				{
					// Slant distance by Pythagoras: a horizontal 300 with an altitude difference
					// of 400 gives 500.
					ModMain.ancDistance = Math.Sqrt(Math.Pow(ModMain.dist_reale, 2) + Math.Pow(ModMain.dislivello, 2));
				}
				TxtActDist.Text = ModUtil.Unit_Convert(ModMain.ancDistance, "0.00");
				UniActDist.Text = ModUtil.UnitDisplay(ModMain.MinitUnit);
				// The total distance is only displayed here; it is accumulated in ModMain.
				TxtTotDist.Text = ModUtil.Unit_Convert(ModMain.totDistance, "0.00");
				UniTotDist.Text = ModUtil.UnitDisplay(ModMain.MinitUnit);
			}
			else if (frame == 1)
			{

				// Elapsed time since the start date is split into days, hours, minutes and
				// seconds. Each step subtracts the larger units already counted before handing the
				// rest to ToIntero. For 26.5 hours with iday = 1, the hour step passes 26.5 − 24 =
				// 2.5.
				System.TimeSpan duration = DateTime.Now.Subtract(ModMain.datestart);
				int iday = ModUtil.ToIntero(duration.TotalDays);
				int ihour = ModUtil.ToIntero(duration.TotalHours - (iday * 24));
				int imin = ModUtil.ToIntero(duration.TotalMinutes - (iday * 1440) - ihour * 60);
				int isec = ModUtil.ToIntero(duration.TotalSeconds - (iday * 86400) - ihour * 3600 - imin * 60);
				TxtActTime.Text = iday.ToString() + " " + ihour.ToString("00") + ":" + imin.ToString("00") + ":" + isec.ToString("00");
				UniActTime.Text = "d hh:mm:ss";

				TxtActSpeed.Text = ModUtil.Speed_Convert(ModMain.actSpeed, "0.000");
				UniActSpeed.Text = ModUtil.SpeedDisplay(ModMain.MinitSpeed);
				
				TxtAvgSpeed.Text = ModUtil.Speed_Convert(ModMain.avgSpeed, "0.000");
				UniAvgSpeed.Text = ModUtil.SpeedDisplay(ModMain.MinitSpeed);

				// truerout is in radians; it is converted to degrees for the number, while
				// WindDisplay receives the raw radian value.
				TxtTrueRoute.Text = ModUtil.DegreeConvert(ModUtil.Rad2deg(ModMain.truerout), "0.0000");
				TxtTrueWind.Text = ModUtil.WindDisplay(ModMain.truerout);

				UniTrueRoute.Text = ModUtil.DegrDisplay(ModMain.MInitDegree);


				// The average route is the azimuth from the start point to the current point, so
				// it reflects net displacement rather than the path taken.
				double teta = ModUtil.GeoAzimut(ModMain.geoPoint0, ModMain.geoPointP);
					
				TxtAvgRoute.Text = ModUtil.DegreeConvert(ModUtil.Rad2deg(teta), "0.0000");

				TxtAvgWind.Text = ModUtil.WindDisplay(teta);
				UniAvgRoute.Text = ModUtil.DegrDisplay(ModMain.MInitDegree);
					
			}
			else
			{

				// Both panels are hidden first, so a sensor that no longer reports also loses its
				// row on the next refresh.
				PnlTemperature.Visibility = ViewStates.Gone;
				PnlPressure.Visibility = ViewStates.Gone;
				
				// The dew point needs both humidity and temperature. With temperature alone only
				// the plain reading is shown, and with humidity alone the temperature row stays
				// hidden.
				if (ModMain.sensorHumidity & ModMain.sensorTemperature)
					{
					PnlTemperature.Visibility = ViewStates.Visible;
					if (ModMain.MinitTemp)
					{
						// Celsius to Fahrenheit: 20 °C gives 20 × 1.8 + 32 = 68 °F.
						TxtTemperature.Text = (ModMain.temperature * 1.8 + 32).ToString("0.0") + "°F"; 
					}
					else
					{
						TxtTemperature.Text = ModMain.temperature.ToString("0.0") + "°C"; 
					}

					// Magnus formula with a = 17.62 and b = 243.12, computed in Celsius. At 20 °C
					// and 50 % relative humidity, ln(0.5) + 17.62·20/263.12 ≈ 0.646, and
					// 243.12·0.646 / (17.62 − 0.646) ≈ 9.3 °C.
					double dpt = (243.12 * (Math.Log(ModMain.humidity / 100) + ((17.62 * ModMain.temperature) / (243.12 + ModMain.temperature)))) / (17.62 - (Math.Log(ModMain.humidity / 100) + ((17.62 * ModMain.temperature) / (243.12 + ModMain.temperature))));
						//Td = (b(ln(RH/100)+((a*T)/(b+T))))/(a-(ln(RH/100)+((a*T)/(b+T))))
					if (ModMain.MinitTemp)
					{
						// The dew point is converted only after the formula, because the formula
						// expects Celsius input.
						dpt = dpt * 1.8 + 32;
						TxtTemperature.Text = TxtTemperature.Text + " " + ModUtil.StringLoader("DewPoint") + ": " + dpt.ToString("0.0") + "°F";
					}
					else
					{
						TxtTemperature.Text = TxtTemperature.Text + " " + ModUtil.StringLoader("DewPoint") + ": " + dpt.ToString("0.0") + "°C";
					}
				}
				else if (ModMain.sensorTemperature)
				{
					PnlTemperature.Visibility = ViewStates.Visible;
					if (ModMain.MinitTemp)
					{
						TxtTemperature.Text = (ModMain.temperature * 1.8 + 32).ToString("0.0") + "°F";
					}
					else
					{
						TxtTemperature.Text = ModMain.temperature.ToString("0.0") + "°C";
					}
				}

				// Pressure does not depend on the other sensors and is shown in hPa as read.
				if (ModMain.sensorPressure)
					{
					PnlPressure.Visibility = ViewStates.Visible;
					TxtPressure.Text = ModMain.pressure.ToString("0.0") + " hPa";
				}

				PnlHumidity.Visibility = ViewStates.Gone;
				PnlAbsHumidity.Visibility = ViewStates.Gone;

				// Absolute humidity needs the temperature as well, so with humidity alone only the
				// relative value is shown.
				if (ModMain.sensorHumidity & ModMain.sensorTemperature)
				{

					PnlHumidity.Visibility = ViewStates.Visible;
					PnlAbsHumidity.Visibility = ViewStates.Visible;
					LblHumidity.Text = ModUtil.StringLoader("vRel") + " " + ModUtil.StringLoader("Chart8"); 
					LblAbsHumidity.Text = ModUtil.StringLoader("vAbs") + " " + ModUtil.StringLoader("Chart8");

					TxtHumidity.Text = ModMain.humidity.ToString("0.0") + " %";
					// Saturation pressure 6.112·exp(17.62T/(243.12+T)) in hPa, scaled by the
					// relative humidity, then 216.7·e/(273.15+T) in g/m³. At 20 °C and 50 %, that
					// is 216.7 × 11.66 / 293.15 ≈ 8.6 g/m³.
					double absHumidity = (216.7 * (ModMain.humidity / 100 * 6.112 * Math.Exp(17.62 * ModMain.temperature / (243.12 + ModMain.temperature))) / (273.15 + ModMain.temperature));
					TxtAbsHumidity.Text = absHumidity.ToString("0.0") + " g/m³";
				}
				else if (ModMain.sensorHumidity)
				{
					PnlHumidity.Visibility = ViewStates.Visible;
					TxtHumidity.Text = ModMain.humidity.ToString("0.0") + " %";
				}
			}
		}

		/// <summary>
		/// Redraws the frame named by ModMain.actDataFrame, not the frame stored in this fragment's
		/// own arguments.
		/// </summary>
		public void Update()
		{
			////// Routine Update dalla Main ///////////////
			LoadData(ModMain.actDataFrame);
		}

		/// <summary>
		/// Static, so every DataFragment instance shares these views. Each OnCreateView overwrites
		/// the set for its frame, and LoadData writes into the views of the most recently created
		/// page for that frame.
		/// </summary>
		private static TextView DataPointTitle;
		private static TextView TxtLatStart;
		private static TextView TxtLongStart;
		private static TextView TxtLatitudes;
		private static TextView TxtLongitude;
		private static TextView LblActAltitude;
		private static TextView TxtActAltitude;
		private static TextView TxtActUnits;
		private static TextView TxtTotDist;
		private static TextView UniTotDist;
		private static TextView TxtActDist;
		private static TextView UniActDist;

		private static TextView BarometerTitle;
		private static LinearLayout PnlTemperature;
		private static TextView TxtTemperature;
		private static LinearLayout PnlPressure;
		private static TextView TxtPressure;
		private static LinearLayout PnlHumidity;
		private static TextView TxtHumidity;
		private static LinearLayout PnlAbsHumidity;
		private static TextView TxtAbsHumidity;
		private static TextView LblHumidity;
		private static TextView LblAbsHumidity;

		private static TextView DataRouteTitle;
		private static TextView TxtActTime;
		private static TextView UniActTime;
		private static TextView TxtActSpeed;
		private static TextView UniActSpeed;
		private static TextView TxtAvgSpeed;
		private static TextView UniAvgSpeed;

		private static TextView TxtTrueRoute;
		private static TextView TxtTrueWind;
		private static TextView UniTrueRoute;
		private static TextView TxtAvgRoute;
		private static TextView TxtAvgWind;
		private static TextView UniAvgRoute;

		private static View myView0;
		private static View myView1;
		private static View myView2;
		/// <summary>
		/// Bundle keys shared by NewInstance, OnCreateView and LoadControls.
		/// </summary>
		static string position = "position";
		static string titletxt = "title";
	}

	class DataPagerAdapter : Android.Support.V4.App.FragmentPagerAdapter
	{
		/// <summary>
		/// Supplies the page count and the title array that GetItem indexes by position.
		/// </summary>
		public DataClass myDataclass;

		public DataPagerAdapter(Android.Support.V4.App.FragmentManager fm, DataClass mydata) : base(fm)
		{
			myDataclass = mydata;
		}
		public override int Count
		{
			get { return myDataclass.NumPages; }
		}

		/// <summary>
		/// The pager calls this only when it has no fragment for the position yet, and the result
		/// is cached after that.
		/// </summary>
		public override Android.Support.V4.App.Fragment GetItem(int position)
		{
			return DataFragment.NewInstance(position, myDataclass.Title);
		}

		public override int GetItemPosition(Java.Lang.Object @object)
		{
			// refresh all fragments when data set changed

			DataFragment fragment = (DataFragment)@object;
			if (fragment != null)
			{
				// Refreshes the fragment's widgets in place whenever the pager re-queries
				// positions after a data-set change.
				fragment.Update();
			}

			// The base implementation reports the position as unchanged, so the pager keeps the
			// existing fragments instead of recreating them.
			return base.GetItemPosition(@object);
		}

	}

}
