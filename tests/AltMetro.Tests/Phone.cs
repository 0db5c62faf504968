using System;
using System.IO;
using Android.Widget;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AltMetro.Tests
{
    /// <summary>
    /// Starts the app on the stand-in phone, with storage and pictures in a folder of its own.
    /// </summary>
    public abstract class Phone : IDisposable
    {
        protected Device Device;
        private readonly string folder;

        protected Phone()
        {
            folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "altmetro-" + Guid.NewGuid())).FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Directory.SetCurrentDirectory(folder);
        }

        /// <summary>Closes the app, so that no chart's timer outlives the test, and drops its folder.</summary>
        public void Dispose()
        {
            while (Device?.Top != null)
                Device.Run("back");
            Directory.Delete(folder, true);
        }

        protected void Start(string locale = "en-GB", string sensors = "")
        {
            Device = new Device(typeof(ModMain).Assembly.Location, locale, sensors);
        }

        protected string Run(params string[] commands)
        {
            string output = "";
            foreach (string command in commands)
                output += Device.Run(command);
            return output;
        }

        protected string Text(int id)
        {
            return Device.Top.FindViewById<TextView>(id).Text;
        }

        /// <summary>Lets timers and web requests run until done holds, for ten seconds at most.</summary>
        protected void Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Device.Run("wait 0.1");
            Assert.True(done());
        }
    }
}
