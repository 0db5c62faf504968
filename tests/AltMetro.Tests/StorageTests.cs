/*
 * Round-trips objects and texts through StorageHelper, both synchronously and asynchronously.
 * GetFileObject reports success as a bool, puts the object in Data and any error text in
 * ErrStorage. A missing file answers false or null with no error; a file that is not valid XML
 * answers false with ErrStorage set.
 */
using System.IO;
using System.Threading.Tasks;
using MelraRen;
using Xunit;

namespace AltMetro.Tests
{
    public class StorageTests : Phone
    {
        private readonly StorageHelper storage = new StorageHelper();

        [Fact]
        public async Task ObjectsAndTextsAreSavedAndLoaded()
        {
            var route = new RoutePoints { NameRoute = "Ridge", Nr_points = 2 };
            // On failure, ErrStorage becomes the assertion's message.
            Assert.True(storage.SaveFileObject("Routes", "r.xml", route), storage.ErrStorage);
            Assert.True(storage.GetFileObject<RoutePoints>("Routes", "r.xml"));
            Assert.Equal("Ridge", ((RoutePoints)storage.Data).NameRoute);

            // A shorter object over a longer one leaves no tail behind.
            await storage.SaveFileObjectAsync("Routes", "r.xml", new RoutePoints());
            Assert.Null(storage.ErrStorage);
            Assert.True(storage.GetFileObject<RoutePoints>("Routes", "r.xml"));
            // The empty RoutePoints reads back with an empty NameRoute.
            Assert.Equal("", ((RoutePoints)storage.Data).NameRoute);

            storage.SaveTextFile("note.txt", "first");
            Assert.Equal("first", storage.LoadTextFile("note.txt"));
            await storage.SaveTextAsync("note.txt", "second");
            Assert.Equal("second", await storage.LoadTextAsync("note.txt"));
            Assert.True(storage.FileExists("note.txt"));
        }

        [Fact]
        public async Task MissingOrBrokenFilesAnswerNothing()
        {
            // Data is filled beforehand to show that a failed load sets it back to null.
            storage.Data = new RoutePoints();
            Assert.False(storage.GetFileObject<RoutePoints>("Routes", "none.xml"));
            Assert.Null(storage.Data);
            Assert.Null(storage.ErrStorage);
            Assert.Null(storage.LoadTextFile("none.txt"));
            Assert.Null(await storage.LoadTextAsync("none.txt"));
            Assert.False(storage.FileExists("none.txt"));

            // The text "<RoutePoints>" is XML with no closing tag.
            storage.SaveTextFile("broken.xml", "<RoutePoints>");
            // SaveTextFile writes at the path CreatePathFile gives. The file is moved into the
            // Routes folder, where GetFileObject looks for it.
            File.Move(storage.CreatePathFile("broken.xml"), Path.Combine(Directory.CreateDirectory(storage.CreatePathFile("Routes")).FullName, "broken.xml"));
            Assert.False(storage.GetFileObject<RoutePoints>("Routes", "broken.xml"));
            Assert.NotNull(storage.ErrStorage);
        }
    }
}
