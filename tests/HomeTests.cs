/*
 * Checks that the built assembly's single ".g.resources" resource holds the four device pictures
 * under lower-case "res/" keys. It also checks that the help file sits on disk beside the test
 * binaries.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using Xunit;

namespace ZalvaVio_2
{
    public class HomeTests
    {
        [Fact]
        public void HomeFindsEachDevicePictureAndTheHelpFile()
        {
            var assembly = typeof(Values).Assembly;
            string name = assembly.GetManifestResourceNames().Single(n => n.EndsWith(".g.resources"));
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
            {
                var keys = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                Assert.Contains("res/agent.png", keys);
                Assert.Contains("res/dt.png", keys);
                Assert.Contains("res/disp.png", keys);
                Assert.Contains("res/spy.png", keys);
            }
            // The help file is looked up as a loose file in the base directory, not among the
            // embedded resources.
            Assert.True(File.Exists(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "res/zalvavio.chm")));
        }
    }
}
