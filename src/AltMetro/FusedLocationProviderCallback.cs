/*
 * Forwards fused location provider callbacks to the owning MainActivity. Availability changes
 * become enabled or disabled calls, and each result batch passes on only its last location.
 */
using Android.Gms.Location;
using System.Linq;

namespace AltMetro
{
	public class FusedLocationProviderCallback : LocationCallback
	{
		readonly MainActivity activity;

		public FusedLocationProviderCallback(MainActivity activity) => this.activity = activity;

		public override void OnLocationAvailability(LocationAvailability locationAvailability)
		{
			if (locationAvailability.IsLocationAvailable)
				activity.HandleProviderEnabled();
			else
				activity.HandleProviderDisabled();
		}

		public override void OnLocationResult(LocationResult result)
		{
			// Empty batches are skipped, so Last() never throws.
			if (result.Locations.Any())
				activity.HandleLocationResult(result.Locations.Last());
		}
	}
}
