// Stand-in for the InAppBilling component: Security.Unify, which the app gives its hidden licence
// key. The stand-in decodes nothing and joins no parts: it returns an empty string.
namespace Xamarin.InAppBilling.Utilities
{
	public static class Security
	{
		public static string Unify(string[] element, int[] index)
		{
			return string.Empty;
		}
	}
}
