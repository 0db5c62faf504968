// Stand-in for Android: the small parts of Android.OS, Android.Text, Android.Util and Android.Net
// that the app uses.
using System.Collections.Generic;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void PutInt(string key, int value)
		{
			values[key] = value;
		}

		public void PutString(string key, string value)
		{
			values[key] = value;
		}

		public int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out object value) && value is int ? (int)value : defaultValue;
		}

		public string GetString(string key, string defaultValue)
		{
			return values.TryGetValue(key, out object value) && value is string ? (string)value : defaultValue;
		}
	}
}

namespace Android.Text
{
	public enum InputTypes
	{
		TextFlagNoSuggestions = 0x80000
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels { get; set; }

		public int HeightPixels { get; set; }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		public string Scheme
		{
			// A text with no colon gives an empty scheme here; Android's Uri gives null for such a
			// relative reference.
			get { return text.Substring(0, System.Math.Max(0, text.IndexOf(':'))); }
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return text;
		}
	}
}
