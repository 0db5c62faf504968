// Stand-in for the two outside web services the app calls (elevation, magnetic declination),
// served on loopback only. Elevations come from the terrain model in terrain.txt beside the
// assembly; the declination is the bearing to the pole of a tilted dipole.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn
{
	/// <summary>
	/// Starts both servers once per process and points the app's two https hosts at them.
	/// </summary>
	public static class WebServices
	{
		const double EarthKm = 6371.0;
		const double PoleLat = 80.7, PoleLng = -72.7;
		const string XmlHead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly object gate = new object();
		static bool started;
		static double[][] bumps;

		/// <summary>
		/// False: every request to the two hosts fails (WebException) until set true again.
		/// </summary>
		public static bool Online { get; set; } = true;

		/// <summary>
		/// Idempotent: loads terrain.txt, serves both services on http://127.0.0.1:PORT/ (a free
		/// port) and sends the two https hosts there.
		/// </summary>
		public static void Start()
		{
			lock (gate)
			{
				if (started)
					return;
				string dir = Path.GetDirectoryName(typeof(WebServices).Assembly.Location);
				bumps = LoadTerrain(Path.Combine(dir, "terrain.txt"));

				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				var listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				new Thread(() => Serve(listener)) { IsBackground = true }.Start();

				var redirect = new Redirect(port);
				WebRequest.RegisterPrefix("https://maps.googleapis.com/", redirect);
				WebRequest.RegisterPrefix("https://www.ngdc.noaa.gov/", redirect);
				started = true;
			}
		}

		sealed class Redirect : IWebRequestCreate
		{
			readonly int port;

			public Redirect(int port)
			{
				this.port = port;
			}

			public WebRequest Create(Uri uri)
			{
				if (!Online)
					throw new WebException("The network is off.", WebExceptionStatus.ConnectFailure);
				WebRequest request = WebRequest.CreateDefault(new Uri("http://127.0.0.1:" + port + uri.PathAndQuery));
				request.Proxy = null;
				return request;
			}
		}

		static void Serve(HttpListener listener)
		{
			while (true)
			{
				try
				{
					Answer(listener.GetContext());
				}
				catch (Exception)
				{
					// A failed exchange (a bad request, a client gone) must not stop the loop.
				}
			}
		}

		static void Answer(HttpListenerContext context)
		{
			NameValueCollection query = context.Request.QueryString;
			string path = context.Request.Url.AbsolutePath;
			int status = 200;
			string body;
			if (path == "/maps/api/elevation/xml")
				body = Elevation(query["locations"], query["path"], query["samples"]);
			else if (path == "/geomag-web/calculators/calculateDeclination")
			{
				body = Declination(query);
				if (body == null)
				{
					status = 400;
					body = "<error>lat1 and lon1 must be numbers in range</error>";
				}
			}
			else
			{
				status = 404;
				body = "<error>not found</error>";
			}

			byte[] bytes = new UTF8Encoding(false).GetBytes(XmlHead + body);
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			response.ContentType = "text/xml; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		/// <summary>
		/// One result per location, or "samples" points evenly spaced along "path"; null
		/// points mean INVALID_REQUEST.
		/// </summary>
		static string Elevation(string locations, string path, string samples)
		{
			List<double[]> points = null;
			int count;
			if (locations != null)
				points = ParsePoints(locations);
			else if (path != null && int.TryParse(samples, NumberStyles.None, Inv, out count) && count >= 2)
			{
				List<double[]> vertices = ParsePoints(path);
				if (vertices != null && vertices.Count >= 2)
					points = Sample(vertices, count);
			}
			if (points == null)
				return "<ElevationResponse><status>INVALID_REQUEST</status></ElevationResponse>";

			// Indented, one element a line, as the real service answers: the app's reader relies
			// on the white space between the elements.
			var xml = new StringBuilder("<ElevationResponse>\n <status>OK</status>\n");
			foreach (double[] p in points)
			{
				xml.Append(" <result>\n  <location>\n   <lat>").Append(p[0].ToString("0.000000", Inv))
					.Append("</lat>\n   <lng>").Append(p[1].ToString("0.000000", Inv))
					.Append("</lng>\n  </location>\n  <elevation>").Append(Height(p[0], p[1]).ToString("0.000000", Inv))
					.Append("</elevation>\n </result>\n");
			}
			return xml.Append("</ElevationResponse>").ToString();
		}

		/// <summary>
		/// Null (HTTP 400) when lat1 or lon1 is missing, not a number or out of range.
		/// </summary>
		static string Declination(NameValueCollection query)
		{
			double lat, lng;
			if (!Number(query["lat1"], out lat) || !Number(query["lon1"], out lng) || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
				return null;
			int year;
			if (!int.TryParse(query["startYear"], NumberStyles.None, Inv, out year))
				year = DateTime.Now.Year;

			// Initial great-circle bearing from the point to the geomagnetic north pole.
			double p1 = Rad(lat), p2 = Rad(PoleLat), dl = Rad(PoleLng - lng);
			double bearing = Deg(Math.Atan2(Math.Sin(dl) * Math.Cos(p2),
				Math.Cos(p1) * Math.Sin(p2) - Math.Sin(p1) * Math.Cos(p2) * Math.Cos(dl)));
			if (bearing <= -180)
				bearing += 360;
			return "<maggridresult><result><date>" + year.ToString(Inv) + "</date><latitude>" + lat.ToString("0.0000", Inv)
				+ "</latitude><longitude>" + lng.ToString("0.0000", Inv) + "</longitude><declination>"
				+ bearing.ToString("0.0000", Inv) + "</declination></result></maggridresult>";
		}

		/// <summary>
		/// "lat,lng|lat,lng..." or null when any location is not two numbers.
		/// </summary>
		static List<double[]> ParsePoints(string text)
		{
			var points = new List<double[]>();
			foreach (string item in text.Split('|'))
			{
				string[] parts = item.Split(',');
				double lat, lng;
				if (parts.Length != 2 || !Number(parts[0], out lat) || !Number(parts[1], out lng))
					return null;
				points.Add(new[] { lat, lng });
			}
			return points;
		}

		static bool Number(string text, out double value)
		{
			return double.TryParse(text, NumberStyles.Float, Inv, out value) && !double.IsNaN(value) && !double.IsInfinity(value);
		}

		/// <summary>
		/// Count points evenly spaced by distance along the polyline, both ends included.
		/// </summary>
		static List<double[]> Sample(List<double[]> vertices, int count)
		{
			var lengths = new double[vertices.Count - 1];
			double total = 0;
			for (int k = 0; k < lengths.Length; k++)
			{
				lengths[k] = DistanceKm(vertices[k], vertices[k + 1]);
				total += lengths[k];
			}

			var points = new List<double[]>();
			int seg = 0;
			double start = 0;
			for (int i = 0; i < count; i++)
			{
				double at = total * i / (count - 1);
				while (seg < lengths.Length - 1 && start + lengths[seg] < at)
				{
					start += lengths[seg];
					seg++;
				}
				double f = lengths[seg] > 0 ? Math.Max(0, Math.Min(1, (at - start) / lengths[seg])) : 0;
				points.Add(Between(vertices[seg], vertices[seg + 1], f));
			}
			return points;
		}

		/// <summary>
		/// The point a fraction f of the way from a to b along the great circle.
		/// </summary>
		static double[] Between(double[] a, double[] b, double f)
		{
			double d = DistanceKm(a, b) / EarthKm;
			if (Math.Sin(d) < 1e-12)
				return f < 0.5 ? a : b;
			double wa = Math.Sin((1 - f) * d) / Math.Sin(d), wb = Math.Sin(f * d) / Math.Sin(d);
			double[] u = Unit(a), v = Unit(b);
			double x = wa * u[0] + wb * v[0], y = wa * u[1] + wb * v[1], z = wa * u[2] + wb * v[2];
			return new[] { Deg(Math.Atan2(z, Math.Sqrt(x * x + y * y))), Deg(Math.Atan2(y, x)) };
		}

		static double[] Unit(double[] p)
		{
			double lat = Rad(p[0]), lng = Rad(p[1]);
			return new[] { Math.Cos(lat) * Math.Cos(lng), Math.Cos(lat) * Math.Sin(lng), Math.Sin(lat) };
		}

		/// <summary>
		/// Sum over the bumps of height * exp(-(d / radius)^2).
		/// </summary>
		static double Height(double lat, double lng)
		{
			double sum = 0;
			foreach (double[] bump in bumps)
			{
				double x = DistanceKm(new[] { lat, lng }, bump) / bump[3];
				sum += bump[2] * Math.Exp(-x * x);
			}
			return sum;
		}

		static double DistanceKm(double[] a, double[] b)
		{
			double p1 = Rad(a[0]), p2 = Rad(b[0]);
			double s = Math.Sin((p2 - p1) / 2), t = Math.Sin(Rad(b[1] - a[1]) / 2);
			double h = s * s + Math.Cos(p1) * Math.Cos(p2) * t * t;
			return 2 * EarthKm * Math.Asin(Math.Sqrt(Math.Min(1, h)));
		}

		/// <summary>
		/// One bump per line: lat lng height_m radius_km; blank and # lines are skipped.
		/// </summary>
		static double[][] LoadTerrain(string file)
		{
			var rows = new List<double[]>();
			foreach (string line in File.ReadAllLines(file))
			{
				string text = line.Trim();
				if (text.Length == 0 || text[0] == '#')
					continue;
				string[] cols = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (cols.Length != 4)
					throw new FormatException("terrain.txt: " + line);
				var row = new double[4];
				for (int i = 0; i < 4; i++)
					row[i] = double.Parse(cols[i], NumberStyles.Float, Inv);
				rows.Add(row);
			}
			return rows.ToArray();
		}

		static double Rad(double degrees)
		{
			return degrees * Math.PI / 180;
		}

		static double Deg(double radians)
		{
			return radians * 180 / Math.PI;
		}
	}
}
