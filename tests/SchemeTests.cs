/*
 * Checks how scheme XML files in the scheme folder combine with the built-in tables, and how the
 * live scheme follows changes to those files. Each file holds tables as T elements inside a root
 * element. Title finds a table by name regardless of case, because the English file names its
 * table in lower case.
 */
using System.IO;
using System.Linq;
using Lorvolin.RapidConfiguration.Common;
using Lorvolin.RapidConfiguration.Profile;
using Xunit;
using static Lorvolin.RapidConfiguration.Tests.TestSupport;

namespace Lorvolin.RapidConfiguration.Tests
{
    public class SchemeTests
    {
        private static string Title(string table)
        {
            SchemeTable found = SchemeManager.Scheme.SchemeTables.FirstOrDefault(t => t.Name.ToLowerInvariant() == table.ToLowerInvariant());
            return found == null ? null : found.Title;
        }

        private static string Scheme(string tables)
        {
            return "<R>" + tables + "</R>";
        }

        [Fact]
        public void SchemeFilesInAssetsAreLoadedGenericFirstThenTheLanguagesAndReloadedWhenTheyChange()
        {
            // The files are one generic file, two language files for the same table, and one
            // cut-off file that must not stop the others from loading.
            string[] files = new[] { "extra.xml", "en_net.xml", "ja_net.xml", "broken.xml" }.Select(f => Path.Combine(FileManager.SchemeDir, f)).ToArray();
            Assert.Equal("Network", Title("Network"));
            try
            {
                File.WriteAllText(files[0], Scheme("<T name=\"Extra\" title=\"Extra\"><G title=\"G\"><I name=\"EXTRA\" title=\"Extra item\" type=\"int\"/></G></T>"
                    + "<T name=\"Network\" title=\"Generic network\"/>"));
                File.WriteAllText(files[1], Scheme("<T name=\"network\" title=\"English network\"/>"));
                File.WriteAllText(files[2], Scheme("<T name=\"Network\" title=\"Japanese network\"/>"));
                File.WriteAllText(files[3], "<R><T name=");
                // Loading happens in the background, so the test waits for both the English title
                // and the new table.
                WaitFor(() => Title("Network") == "English network" && Title("Extra") != null);

                // The test expects the English title, not the generic file's title or the Japanese
                // one.
                Assert.Equal("English network", Title("Network"));
                // A table of the same name, in any case, is replaced in its place.
                Assert.Equal(new[] { "network", "Device", "StagingSettings", "Extra" }, SchemeManager.Scheme.SchemeTables.Select(t => t.Name));
                // The int type in the XML becomes Category.Integer on the item of the appended
                // Extra table.
                Assert.Equal(Category.Integer, SchemeManager.Scheme.SchemeTables.Last().SchemeGroups[0].SchemeItems[0].Category);
            }
            finally
            {
                foreach (string file in files)
                {
                    File.Delete(file);
                }
                // Removing the files must bring back the built-in Network title and drop Extra, so
                // later tests see the starting scheme.
                WaitFor(() => Title("Network") == "Network" && Title("Extra") == null);
            }
            Assert.Null(Title("Extra"));
        }
    }
}
