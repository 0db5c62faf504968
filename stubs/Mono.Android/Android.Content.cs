// Stand-in for Android: the Android.Content part (contexts, intents, the package manager and the
// resources). Resources map an id to its name by reflection over the app's Resource class and read
// Resources/values/Strings.xml beside the app's assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;
using StandIn;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string SensorService = "sensor";

		public Context()
		{
			// Every context of the app shares the application context's package and resources.
			if (App.Application.Context != null)
			{
				Resources = App.Application.Context.Resources;
				PackageName = App.Application.Context.PackageName;
				PackageManager = App.Application.Context.PackageManager;
			}
		}

		public Resources Resources { get; internal set; }

		public string PackageName { get; internal set; }

		public PackageManager PackageManager { get; internal set; }

		public Context ApplicationContext
		{
			get { return App.Application.Context; }
		}

		public string GetString(int resId)
		{
			return Resources.GetString(resId);
		}

		public void StartActivity(Intent intent)
		{
			Device.Current.StartActivity(intent, this);
		}

		public void StartActivity(Type type)
		{
			StartActivity(new Intent(this, type));
		}

		public Java.Lang.Object GetSystemService(string name)
		{
			// Every name but "sensor" gives null in this stub, unlike Android, which also returns
			// the other system services.
			return name == SensorService ? Device.Current.Sensors : null;
		}

		public Context CreateConfigurationContext(Configuration overrideConfiguration)
		{
			return new Context { Resources = new Resources(Resources, overrideConfiguration) };
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";

		public Intent(string action, Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		internal string Action { get; }

		internal Net.Uri Data { get; }

		internal Type Component { get; }

		/// <summary>The device has one task: the flags change nothing.</summary>
		public Intent AddFlags(ActivityFlags flags)
		{
			return this;
		}
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}
}

namespace Android.Content.PM
{
	public enum PackageInfoFlags
	{
		Activities = 1
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName { get; internal set; }

		public string VersionName { get; internal set; }
	}

	/// <summary>Knows the one package on the device: the app, from its AndroidManifest.xml.</summary>
	public class PackageManager : Java.Lang.Object
	{
		internal readonly PackageInfo App;

		internal PackageManager(string manifestPath)
		{
			XElement manifest = XElement.Load(manifestPath);
			XNamespace android = "http://schemas.android.com/apk/res/android";
			App = new PackageInfo { PackageName = (string)manifest.Attribute("package"), VersionName = (string)manifest.Attribute(android + "versionName") };
		}

		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			// The package name and flags are ignored in this stub, unlike Android, which throws
			// NameNotFoundException for a package that is not installed.
			return App;
		}
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		public Configuration(Java.Util.Locale locale)
		{
			Locales = new LocaleList(locale);
		}

		public LocaleList Locales { get; private set; }

		public void SetLocale(Java.Util.Locale loc)
		{
			Locales = new LocaleList(loc);
		}
	}

	public class LocaleList : Java.Lang.Object
	{
		readonly Java.Util.Locale[] list;

		public LocaleList(params Java.Util.Locale[] list)
		{
			this.list = list;
		}

		public Java.Util.Locale Get(int index)
		{
			return list[index];
		}
	}

	public class Resources : Java.Lang.Object
	{
		readonly Type resourceClass;
		readonly string folder;
		readonly Dictionary<string, string> strings;

		internal Resources(Type resourceClass, string folder, Configuration configuration, DisplayMetrics metrics)
		{
			this.resourceClass = resourceClass;
			this.folder = folder;
			Configuration = configuration;
			DisplayMetrics = metrics;
			strings = XElement.Load(System.IO.Path.Combine(folder, "values", "Strings.xml")).Elements("string")
				.ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
		}

		internal Resources(Resources resources, Configuration configuration)
			: this(resources.resourceClass, resources.folder, configuration, resources.DisplayMetrics)
		{
		}

		public Configuration Configuration { get; }

		public DisplayMetrics DisplayMetrics { get; }

		public string GetString(int id)
		{
			string name = GetResourceEntryName(id, "String");
			if (!strings.TryGetValue(name, out string value))
				throw new NotFoundException("String resource " + name);
			return value;
		}

		/// <summary>0 when the app has no resource of that type and name.</summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			Type kind = resourceClass.GetNestedType(char.ToUpperInvariant(defType[0]) + defType.Substring(1));
			FieldInfo field = kind == null ? null : kind.GetField(name);
			return field == null ? 0 : (int)field.GetValue(null);
		}

		/// <summary>The name of the id in Resource.Layout, Id, String or Drawable.</summary>
		internal string GetResourceEntryName(int id, string kind)
		{
			Type type = resourceClass.GetNestedType(kind);
			FieldInfo field = type == null ? null : type.GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id);
			if (field == null)
				throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return field.Name;
		}

		/// <summary>The file of a layout or drawable resource, e.g. Resources/layout/Main.xml.</summary>
		internal string GetFile(int id, string kind, string extension)
		{
			string path = System.IO.Path.Combine(folder, kind.ToLowerInvariant(), GetResourceEntryName(id, kind) + extension);
			if (!File.Exists(path))
				throw new NotFoundException(path);
			return path;
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message)
			{
			}
		}
	}
}
