// Stand-in for Android: the phone's start. `mono Mono.Android.exe AltMetro.dll [--locale en-GB]
// [--sensors temperature,pressure,humidity] [--screen 1080x1920]` starts the app, then reads one
// command a line from standard input and prints what each shows, until quit or the input's end.
using System;

namespace StandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length == 0 || args.Length % 2 == 0)
			{
				Console.Error.WriteLine("usage: mono Mono.Android.exe AltMetro.dll [--locale en-GB] [--sensors temperature,pressure,humidity] [--screen 1080x1920]");
				return 2;
			}
			string locale = "en-GB", sensors = "", screen = "1080x1920";
			for (int i = 1; i < args.Length; i += 2)
			{
				if (args[i] == "--locale")
					locale = args[i + 1];
				else if (args[i] == "--sensors")
					sensors = args[i + 1];
				else if (args[i] == "--screen")
					screen = args[i + 1];
			}
			var device = new Device(args[0], locale, sensors, screen, Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				device.Run(line);
			return 0;
		}
	}
}
