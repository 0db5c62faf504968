/*
 * Shows the app's version number and a set of labels that each open another app's store listing.
 * OnCreate loads the layout, reads the version name and wires each label's Click to a handler.
 * Every handler writes its target package id into the shared packageName field and then calls
 * StartPlayStore, which reads that field, so the field must be set before the call. StartPlayStore
 * tries a market: URI first and falls back to the web store page when nothing handles it.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Net;

namespace AltMetro
{
	[Activity(Label = "AboutActivity", NoHistory = true)]
	public class AboutActivity : Activity
	{
		/// <summary>
		/// Holds the package id of the last clicked label; it stays null until a handler runs.
		/// </summary>
		private string packageName;
		private TextView AboutText;
		private TextView AppGPSConverter;
		private TextView AppWorldWeather;
		private TextView AppMatrixCalculus;
		private TextView AppTotalStation;
		private TextView AppPilotOfBoat;

		protected override void OnCreate(Bundle savedInstanceState)
		{

			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.AboutLayout);
			AboutText = FindViewById<TextView>(Resource.Id.lblAboutText);
			Context c = ApplicationContext;
			// Flags 0 requests no optional package details, because only VersionName is needed.
			PackageInfo p = c.PackageManager.GetPackageInfo(c.PackageName, 0);
			AboutText.Text = "Version nr: " + p.VersionName;

			AppGPSConverter = FindViewById<TextView>(Resource.Id.lblGPSConverterLink);
			AppGPSConverter.Click += AppGPSConverter_Click;

			AppWorldWeather = FindViewById<TextView>(Resource.Id.lblWorldWeatherLink);
			AppWorldWeather.Click += AppWorldWeather_Click;

			AppMatrixCalculus = FindViewById<TextView>(Resource.Id.lblMatrixCalculusLink);
			AppMatrixCalculus.Click += AppMatrixCalculus_Click;

			AppTotalStation = FindViewById<TextView>(Resource.Id.lblAppTotalStationLink);
			AppTotalStation.Click += AppTotalStation_Click;

			AppPilotOfBoat = FindViewById<TextView>(Resource.Id.lblPilotOfBoatLink);
			AppPilotOfBoat.Click += AppPilotOfBoat_Click;
		}

		private void AppPilotOfBoat_Click(object sender, System.EventArgs e)
		{
			packageName = "it.albetec.AndroidPilotOfBoat";
			StartPlayStore();

		}

		private void AppTotalStation_Click(object sender, System.EventArgs e)
		{
			packageName = "it.albetec.AndroidTotalStation";
			StartPlayStore();

		}

		private void AppMatrixCalculus_Click(object sender, System.EventArgs e)
		{
			packageName = "it.albetec.AndroidMatrixCalc";
			StartPlayStore();

		}

		private void AppGPSConverter_Click(object sender, System.EventArgs e)
		{
			packageName = "it.albetec.AndroidGpsConverter";
			StartPlayStore();
		}

		private void AppWorldWeather_Click(object sender, System.EventArgs e)
		{

			packageName = "it.albetec.AndroidWorldWeather";
			StartPlayStore();
		}

		private void StartPlayStore()
		{
			try
			{
				Intent _popUp;
				_popUp = new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + packageName));
				// NewTask is required because the intent is started from the application context,
				// not from this activity.
				_popUp.AddFlags(ActivityFlags.NewTask);
				Android.App.Application.Context.StartActivity(_popUp);
			}
			catch (ActivityNotFoundException)
			{
				// Reached when no installed app handles market: URIs. The same listing opens as a
				// web page, started from this activity, so no NewTask flag is needed.
				StartActivity(new Intent(Intent.ActionView, Uri.Parse("http://play.google.com/store/apps/details?id=" + packageName)));
			}
		}


		protected override void OnResume()
		{
			base.OnResume();
		}
	}
}
