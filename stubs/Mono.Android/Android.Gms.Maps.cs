// Stand-in for Google Play services: the Android.Gms.Maps part. The map is the fragment of the
// layout's fragment element; it keeps its markers, which the device lists, and the device touches
// it with MapClick.
using System;
using System.Collections.Generic;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback
	{
		void OnMapReady(GoogleMap googleMap);
	}

	public class SupportMapFragment : Support.V4.App.Fragment
	{
		internal readonly GoogleMap Map = new GoogleMap();

		public void GetMapAsync(IOnMapReadyCallback callback)
		{
			callback.OnMapReady(Map);
		}
	}

	public class GoogleMap : Java.Lang.Object
	{
		internal readonly List<Marker> Markers = new List<Marker>();

		public event EventHandler<MapClickEventArgs> MapClick;

		public Marker AddMarker(MarkerOptions options)
		{
			var marker = new Marker(options.Position);
			Markers.Add(marker);
			return marker;
		}

		internal void Touch(LatLng point)
		{
			MapClick?.Invoke(this, new MapClickEventArgs(point));
		}

		public class MapClickEventArgs : EventArgs
		{
			internal MapClickEventArgs(LatLng point)
			{
				Point = point;
			}

			public LatLng Point { get; }
		}
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }

		public double Longitude { get; }
	}

	public class MarkerOptions : Java.Lang.Object
	{
		internal LatLng Position;

		public MarkerOptions SetPosition(LatLng latlng)
		{
			Position = latlng;
			return this;
		}
	}

	public class Marker : Java.Lang.Object
	{
		internal Marker(LatLng position)
		{
			Position = position;
		}

		public LatLng Position { get; }
	}
}
