/*
 * The first start in a locale writes one Settings file with that locale's default unit. A later
 * start in another language reads the file and keeps the stored unit rather than the new locale's
 * default.
 */
using System;
using System.IO;
using Xunit;

namespace AltMetro.Tests
{
    public class StartTests : Phone
    {
        [Theory]
        [InlineData("en-GB", "f", "feet")]
        [InlineData("it-IT", "m", "meters")]
        public void FirstStartWritesDefaultsThatTheNextStartReads(string locale, string unit, string shown)
        {
            Start(locale);
            Assert.Equal("MainActivity", Device.Top.GetType().Name);
            Assert.Equal(shown, Text(Resource.Id.UniTotDist));
            // Exactly one Settings file is written under the data folder.
            Assert.Single(Directory.GetFiles(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "Settings", SearchOption.AllDirectories));

            // Another language on the next start: the stored unit stays.
            Start(locale == "en-GB" ? "it-IT" : "en-GB");
            Assert.Equal(unit, ModMain.MinitUnit);
        }
    }
}
