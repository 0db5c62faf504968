// Stand-in for Android: the phone itself. It loads the app, starts the activity marked
// MainLauncher, and then plays the user and the hardware with typed commands (see Run). It holds
// one UI lock while it handles a command; timers run on pool threads, as on a phone.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Gms.Location;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Hardware;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace StandIn
{
	public class Device
	{
		public static Device Current { get; private set; }

		internal readonly object UiLock = new object();
		internal readonly SensorManager Sensors = new SensorManager();
		internal readonly List<LocationCallback> LocationCallbacks = new List<LocationCallback>();
		readonly List<Activity> screens = new List<Activity>();
		readonly TextWriter log;
		StringWriter output = new StringWriter();
		int pictures;

		/// <summary>
		/// Starts the app of that assembly as a new process would: its static fields fresh, the
		/// stand-in web services running, the activity marked MainLauncher on top.
		/// </summary>
		public Device(string appAssembly, string locale = "en-GB", string sensors = "", string screen = "1080x1920", TextWriter log = null)
		{
			this.log = log ?? TextWriter.Null;
			Current = this;
			WebServices.Start();
			WebServices.Online = true;
			Assembly app = Assembly.LoadFrom(appAssembly);
			foreach (Type type in app.GetTypes().Where(t => !t.ContainsGenericParameters))
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
					field.SetValue(null, null);
				type.TypeInitializer?.Invoke(null, null);
			}
			foreach (string kind in sensors.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				Sensors.Sensors.Add(new Sensor(SensorKind(kind)));
			string[] size = screen.Split('x');
			string[] tag = locale.Split('-');
			string folder = Path.GetDirectoryName(Path.GetFullPath(appAssembly));
			Type resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("String") != null);
			var metrics = new DisplayMetrics { WidthPixels = int.Parse(size[0]), HeightPixels = int.Parse(size[1]) };
			var resources = new Resources(resource, Path.Combine(folder, "Resources"), new Configuration(new Java.Util.Locale(tag[0], tag.Length > 1 ? tag[1] : "")), metrics);
			var manager = new PackageManager(Path.Combine(folder, "Properties", "AndroidManifest.xml"));
			Application.Context = new Context { Resources = resources, PackageManager = manager, PackageName = manager.App.PackageName };
			Type launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			Do(() => StartActivity(new Intent(Application.Context, launcher), Application.Context));
		}

		/// <summary>The screen on top, or null once the app is closed.</summary>
		public Activity Top
		{
			get { return screens.LastOrDefault(); }
		}

		/// <summary>
		/// Handles one typed command and returns what it prints: show, tap ID, gps LAT LNG [ALT
		/// [SPEED]], gps off|on, sensor KIND VALUE, map LAT LNG, page N, back, net off|on, wait
		/// SECONDS.
		/// </summary>
		public string Run(string command)
		{
			string[] word = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string verb = word.Length == 0 ? "" : word[0];
			return Do(() =>
			{
				if (verb == "show")
					Show();
				else if (Top == null && verb != "net" && verb != "wait")
					Print("the app is closed");
				else if (verb == "tap" && word.Length == 2)
					Tap(word[1]);
				else if (verb == "gps" && word.Length == 2 && (word[1] == "on" || word[1] == "off"))
					LocationCallbacks.ToList().ForEach(c => c.OnLocationAvailability(new LocationAvailability(word[1] == "on")));
				else if (verb == "gps" && word.Length >= 3 && word.Length <= 5)
					Fix(word.Skip(1).Select(Number).ToArray());
				else if (verb == "sensor" && word.Length == 3)
					Sense(SensorKind(word[1]), (float)Number(word[2]));
				else if (verb == "map" && word.Length == 3)
					TouchMap(new LatLng(Number(word[1]), Number(word[2])));
				else if (verb == "page" && word.Length == 2)
					Find<ViewPager>(Top.ContentView, "a pager").CurrentItem = int.Parse(word[1]);
				else if (verb == "back")
					Finish(Top);
				else if (verb == "net" && word.Length == 2 && (word[1] == "on" || word[1] == "off"))
					WebServices.Online = word[1] == "on";
				else if (verb == "wait" && word.Length == 2)
					Monitor.Wait(UiLock, TimeSpan.FromSeconds(Number(word[1])));
				else
					Print("unknown command: " + command.Trim());
			});
		}

		string Do(Action action)
		{
			lock (UiLock)
			{
				output = new StringWriter();
				Activity before = Top;
				try
				{
					action();
				}
				catch (Exception e)
				{
					Print("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
				}
				if (Top != before)
					Print(Top == null ? "the app is closed" : "screen " + Top.GetType().Name);
				log.Write(output);
				return output.ToString();
			}
		}

		internal void Print(string line)
		{
			output.WriteLine(line);
		}

		static double Number(string text)
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}

		static SensorType SensorKind(string kind)
		{
			switch (kind)
			{
				case "temperature":
					return SensorType.AmbientTemperature;
				case "pressure":
					return SensorType.Pressure;
				case "humidity":
					return SensorType.RelativeHumidity;
				default:
					throw new ArgumentException("no such sensor kind: " + kind);
			}
		}

		internal void StartActivity(Intent intent, Context from)
		{
			if (intent.Action == Intent.ActionView)
			{
				// The phone has a browser and no store app.
				if (intent.Data.Scheme != "http" && intent.Data.Scheme != "https")
					throw new ActivityNotFoundException("No Activity found to handle " + intent.Data);
				Print("view " + intent.Data);
			}
			else
			{
				Activity below = Top;
				below?.Pause();
				var activity = (Activity)Activator.CreateInstance(intent.Component);
				screens.Add(activity);
				activity.Create();
				// Only Pause, Create and Resume run here: the new screen gets no onStart and the
				// one below no onStop, unlike Android.
				activity.Resume();
			}
			if (from is Activity && from.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
				Finish((Activity)from);
		}

		internal void Finish(Activity activity)
		{
			if (!screens.Contains(activity))
				return;
			if (activity == Top)
				activity.Pause();
			// The finished screen is destroyed before the one below resumes, and gets no onStop;
			// Android resumes the screen below first and destroys the finished one after.
			activity.Destroy();
			screens.Remove(activity);
			if (activity != Top)
				Top?.Resume();
		}

		void Tap(string id)
		{
			int number = Application.Context.Resources.GetIdentifier(id, "id", null);
			// A tap reaches any view with that id, even an invisible or gone one, which a touch on
			// an Android screen could not.
			View view = number == 0 ? null : Top.ContentView.FindViewById<View>(number);
			if (view == null)
				Print("no view " + id);
			else
				view.PerformClick();
		}

		void Fix(double[] value)
		{
			var location = new Android.Locations.Location { Latitude = value[0], Longitude = value[1] };
			if (value.Length > 2)
				location.Altitude = value[2];
			if (value.Length > 3)
				location.Speed = (float)value[3];
			foreach (LocationCallback callback in LocationCallbacks.ToList())
				callback.OnLocationResult(new LocationResult(location));
		}

		void Sense(SensorType kind, float value)
		{
			Sensor sensor = Sensors.GetDefaultSensor(kind);
			if (sensor == null)
				Print("the phone has no " + kind + " sensor");
			foreach (var listener in Sensors.Listeners.Where(l => l.Value == sensor).ToList())
				listener.Key.OnSensorChanged(new SensorEvent(sensor, value));
		}

		void TouchMap(LatLng point)
		{
			var map = Find<Android.Support.V4.App.FragmentView>(Top.ContentView, "a map", v => v.Fragment is SupportMapFragment);
			((SupportMapFragment)map.Fragment).Map.Touch(point);
		}

		static T Find<T>(View view, string what, Func<T, bool> match = null) where T : View
		{
			T found = All(view).OfType<T>().FirstOrDefault(v => match == null || match(v));
			if (found == null)
				throw new InvalidOperationException("this screen has no " + what.Substring(what.IndexOf(' ') + 1));
			return found;
		}

		static IEnumerable<View> All(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				foreach (View child in group.Children.SelectMany(All))
					yield return child;
		}

		/// <summary>
		/// Prints the top screen: each view with an id, its text, its state and background; the
		/// pager's current page; the map's markers; each view that draws itself, saved as a PNG.
		/// </summary>
		void Show()
		{
			if (Top == null)
			{
				Print("the app is closed");
				return;
			}
			Print("screen " + Top.GetType().Name);
			Show(Top.ContentView, "  ");
		}

		void Show(View view, string indent)
		{
			Resources resources = Application.Context.Resources;
			string line = view.Id == 0 ? null : resources.GetResourceEntryName(view.Id, "Id");
			if (line != null)
			{
				if (view is TextView text)
					line += ": " + text.Text;
				if (view.Visibility != ViewStates.Visible)
					line += " (" + view.Visibility.ToString().ToLowerInvariant() + ")";
				if (view.BackgroundResource != 0)
					line += " [background " + resources.GetResourceEntryName(view.BackgroundResource, "Drawable") + "]";
				if (view is ViewPager pager)
					line += " [page " + pager.CurrentItem + " of " + pager.Children.Count + "]";
				if (view is Android.Support.V4.App.FragmentView fragment && fragment.Fragment is SupportMapFragment map)
					line += " [markers" + string.Concat(map.Map.Markers.Select(m => " " + m.Position.Latitude.ToString("0.000000", CultureInfo.InvariantCulture) + "," + m.Position.Longitude.ToString("0.000000", CultureInfo.InvariantCulture))) + "]";
				Print(indent + line);
				indent += "  ";
			}
			if (view.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(View))
				Print(indent + view.GetType().Name + " picture: " + Picture(view));
			if (view is ViewPager shown)
				Show(shown.Children[shown.CurrentItem], indent);
			else if (view is ViewGroup group)
				foreach (View child in group.Children)
					Show(child, indent);
		}

		/// <summary>Draws the view on a square the size of the screen's shorter side.</summary>
		string Picture(View view)
		{
			DisplayMetrics metrics = Application.Context.Resources.DisplayMetrics;
			// Android draws a view on its laid-out bounds; here each drawing view gets the same
			// square, as there is no layout pass.
			int side = Math.Min(metrics.WidthPixels, metrics.HeightPixels);
			string path = Path.GetFullPath(Top.GetType().Name + "-" + ++pictures + ".png");
			using (var bitmap = new Bitmap(side, side))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.Clear(System.Drawing.Color.White);
				view.Draw(new Android.Graphics.Canvas(bitmap));
				bitmap.Save(path, ImageFormat.Png);
			}
			return path;
		}
	}
}
