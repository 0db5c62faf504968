// Stand-in for Android: the Java.Lang and Java.Util parts of Mono.Android that the app uses.
using System;

namespace Java.Lang
{
	/// <summary>Base of every Android object.</summary>
	public class Object : IDisposable
	{
		public void Dispose()
		{
		}
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public Locale(string language) : this(language, "")
		{
		}

		public Locale(string language, string country)
		{
			// As in Java, the language is kept lower case and the country upper case.
			Language = language.ToLowerInvariant();
			Country = country.ToUpperInvariant();
		}

		public string Language { get; }

		public string Country { get; }

		public string ToLanguageTag()
		{
			return Country == "" ? Language : Language + "-" + Country;
		}
	}
}
