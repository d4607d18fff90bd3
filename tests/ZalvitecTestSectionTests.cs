/*
 * Writes a temporary app.config that registers the section and lists two spies, opens it as a
 * mapped exe configuration through ConfigurationManager, and checks that the section returns the
 * spies' type strings in file order.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using LanviVex.Tests.Configuration;
using Xunit;

namespace LanviVex.UnitTests
{
    public class ZalvitecTestSectionTests
    {
        [Fact]
        public void ReadsTheSpiesOfAnAppConfigInOrder()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "<configuration><configSections>" +
                "<section name=\"zalvitecTest\" type=\"LanviVex.Tests.Configuration.ZalvitecTestSection, LanviVex\"/>" +
                "</configSections><zalvitecTest>" +
                "<add type=\"Spies.First, Spies\"/><add type=\"Spies.Second, Spies\"/>" +
                "</zalvitecTest></configuration>");
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = file };

            Configuration configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            ZalvitecTestSection section = (ZalvitecTestSection)configuration.GetSection("zalvitecTest");
            // The section has been read by now, and the test expects it to stay usable after its
            // file is deleted.
            File.Delete(file);

            Assert.Equal(new[] { "Spies.First, Spies", "Spies.Second, Spies" },
                section.Spies.Cast<SpyTestElement>().Select(s => s.Type));
        }
    }
}
