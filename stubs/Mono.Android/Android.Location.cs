// Stand-in for Android and Google Play services: Android.Locations.Location and the fused location
// provider of Android.Gms.Location. The device hands each GPS fix to the registered callbacks.
using System.Collections.Generic;
using System.Threading.Tasks;
using StandIn;

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		double altitude;

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		/// <summary>Setting it marks the fix as one with an altitude.</summary>
		public double Altitude
		{
			get { return altitude; }
			set { altitude = value; HasAltitude = true; }
		}

		public bool HasAltitude { get; private set; }

		/// <summary>Metres per second.</summary>
		public float Speed { get; set; }
	}
}

namespace Android.Gms.Location
{
	public static class LocationServices
	{
		public static FusedLocationProviderClient GetFusedLocationProviderClient(Android.App.Activity activity)
		{
			return new FusedLocationProviderClient();
		}
	}

	public class FusedLocationProviderClient : Java.Lang.Object
	{
		/// <summary>
		/// The request's settings are ignored in this stub, unlike the real provider, which
		/// delivers fixes at the interval and priority it asks for; the callback only joins the
		/// device's list.
		/// </summary>
		public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback)
		{
			Device.Current.LocationCallbacks.Add(callback);
			return Task.CompletedTask;
		}

		public Task RemoveLocationUpdatesAsync(LocationCallback callback)
		{
			Device.Current.LocationCallbacks.Remove(callback);
			return Task.CompletedTask;
		}
	}

	public class LocationRequest : Java.Lang.Object
	{
	}

	public class LocationCallback : Java.Lang.Object
	{
		public virtual void OnLocationAvailability(LocationAvailability locationAvailability)
		{
		}

		public virtual void OnLocationResult(LocationResult result)
		{
		}
	}

	public class LocationAvailability : Java.Lang.Object
	{
		internal LocationAvailability(bool available)
		{
			IsLocationAvailable = available;
		}

		public bool IsLocationAvailable { get; }
	}

	public class LocationResult : Java.Lang.Object
	{
		internal LocationResult(Locations.Location location)
		{
			Locations = new List<Locations.Location> { location };
		}

		public IList<Locations.Location> Locations { get; }
	}
}
