/*
 * Tests how the exporter reads IAR project files, replaces paths in them and re-points them, and
 * also tests some Utils helpers. Each test works on a small package built afresh under a unique
 * temp folder, which Dispose deletes. The project file holds a number, a name, a source file entry
 * and three $PROJ_DIR$ paths: one into the package, one beside the project and one outside the
 * package.
 */
using System;
using System.IO;
using ProjectExporter;
using Xunit;

namespace ProjectExporter.Tests
{
    /// <summary>
    /// A package laid out as pkg\examples\app\iar\router.ewp, with a file outside the package.
    /// </summary>
    public class ProjectExporterTests : IDisposable
    {
        const string Ewp =
            "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>\n" +
            "<project>\n" +
            "  <fileVersion>2</fileVersion>\n" +
            "  <configuration>\n" +
            "    <name>Debug</name>\n" +
            "    <option>\n" +
            "      <state>$PROJ_DIR$\\..\\..\\..\\framework\\inc</state>\n" +
            "      <state>$PROJ_DIR$\\router_config.h</state>\n" +
            "      <state>$PROJ_DIR$\\..\\..\\..\\..\\outside\\lib.a</state>\n" +
            "    </option>\n" +
            "  </configuration>\n" +
            "  <file><name>$PROJ_DIR$\\main.c</name></file>\n" +
            "</project>\n";

        readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        readonly string package, ewpDir, ewpFile;

        public ProjectExporterTests()
        {
            package = Path.Combine(temp, "pkg");
            ewpDir = Path.Combine(package, "examples", "app", "iar");
            ewpFile = Path.Combine(ewpDir, "router.ewp");
            Directory.CreateDirectory(Path.Combine(package, "framework", "inc"));
            Directory.CreateDirectory(ewpDir);
            File.WriteAllText(ewpFile, Ewp);
            File.WriteAllText(Path.Combine(ewpDir, "router_config.h"), "");
            File.WriteAllText(Path.Combine(ewpDir, "main.c"), "");
        }

        public void Dispose()
        {
            Directory.Delete(temp, true);
        }

        [Fact]
        public void CloneCopiesTheProjectAndRepointsWhatWasNotCopied()
        {
            string destPath = Path.Combine(temp, "dest", "router");
            TreeNodeExReader reader = new TreeNodeExReader(ewpFile);

            // Copies the project folder. The asserts below expect router.ewp and router_config.h
            // to be copied but not main.c, and that decides which paths are left for re-pointing.
            Utils.CopyFolder(ewpDir, destPath, true, "router");
            reader.Node.CloneOnlyEwpProject(package, ewpDir, destPath, "THREAD_DIR_1_0_0", true);

            Assert.True(File.Exists(Path.Combine(destPath, "router.ewp")));
            Assert.True(File.Exists(Path.Combine(destPath, "router_config.h")));
            Assert.False(File.Exists(Path.Combine(destPath, "main.c")));

            // Traced: framework\inc resolves to pkg\framework\inc, which is outside the project
            // folder but inside the package, so it becomes relative to $_THREAD_DIR_1_0_0_$.
            // router_config.h has a copy and is skipped. lib.a resolves outside the package and
            // gets its absolute path. main.c has no copy, so it too is made package-relative.
            // Results come back in document order.
            var changed = reader.Node.GetAllNodes(true);
            Assert.Equal(new[] { "$PROJ_DIR$\\..\\..\\..\\framework\\inc", "$PROJ_DIR$\\..\\..\\..\\..\\outside\\lib.a", "$PROJ_DIR$\\main.c" },
                changed.ConvertAll(n => n.Value));
            Assert.Equal(new[] { "$_THREAD_DIR_1_0_0_$\\framework\\inc", Path.Combine(temp, "outside", "lib.a"), "$_THREAD_DIR_1_0_0_$\\examples\\app\\iar\\main.c" },
                changed.ConvertAll(n => n.NewValue));
            Assert.All(changed, n => Assert.True(n.SecondWave));
        }

        [Fact]
        public void ReaderBuildsOneNodePerElementInDocumentOrder()
        {
            TreeNodeEx root = new TreeNodeExReader(ewpFile).Node;

            var all = root.GetAllNodes(false);
            // There are ten elements: project, fileVersion, configuration, name, option, three
            // states, file and its name. Elements holding only white space, such as project, have
            // a null Value and type None.
            Assert.Equal(10, all.Count);
            Assert.Null(root.Value);
            Assert.Equal(TreeNodeExType.None, root.Type);
            Assert.Equal(new[] { "2", "Debug" }, new[] { all[1].Value, all[3].Value });
            Assert.Equal(new[] { TreeNodeExType.Value, TreeNodeExType.String, TreeNodeExType.Path }, new[] { all[1].Type, all[3].Type, all[5].Type });
            Assert.Equal("$PROJ_DIR$\\main.c", all[9].Value);

            // A missing file and mismatched tags both make loading throw, which the reader
            // swallows, leaving Node null.
            Assert.Null(new TreeNodeExReader(Path.Combine(temp, "missing.ewp")).Node);
            File.WriteAllText(Path.Combine(temp, "broken.ewp"), "<project><name>x</project>");
            Assert.Null(new TreeNodeExReader(Path.Combine(temp, "broken.ewp")).Node);
        }

        [Fact]
        public void ReplaceMarksMatchingPathsIgnoringCaseAndSlashes()
        {
            TreeNodeEx root = new TreeNodeExReader(ewpFile).Node;

            Assert.False(root.Replace("$PROJ_DIR$\\other.c", "$PROJ_DIR$/x.c"));
            Assert.Empty(root.GetAllNodes(true));

            // This matches main.c although case and slash direction differ. NewValue is stored as
            // given, and SecondWave stays false because only CloneOnlyEwpProject sets it.
            Assert.True(root.Replace("$proj_dir$/MAIN.c", "$PROJ_DIR$/app/main.c"));
            TreeNodeEx changed = Assert.Single(root.GetAllNodes(true));
            Assert.Equal("$PROJ_DIR$\\main.c", changed.Value);
            Assert.Equal("$PROJ_DIR$/app/main.c", changed.NewValue);
            Assert.False(changed.SecondWave);
        }

        [Fact]
        public void SettingsRewriteKeepsLinesWithoutAName()
        {
            string settings = Path.Combine(temp, "settings.log");

            // The expected file keeps the nameless line as plain text, and a second write of the
            // same name replaces the first rather than adding a line.
            Utils.SetUserSetting(settings, "", "plain");
            Utils.SetUserSetting(settings, "LastSourcePath", "C:\\one");
            Utils.SetUserSetting(settings, "LastSourcePath", "C:\\two");

            Assert.Equal(new[] { "plain", "LastSourcePath:C:\\two" }, File.ReadAllLines(settings));
            Assert.Equal("C:\\two", Utils.GetUserSetting(settings, "LastSourcePath"));
        }

        [Fact]
        public void MoveFileReplacesTheDestinationOnlyWhenTheSourceExists()
        {
            string source = Path.Combine(ewpDir, "router_config.h"), dest = Path.Combine(temp, "dest", "app.h");
            File.WriteAllText(source, "new");
            Utils.MoveFile(source, dest);
            Assert.Equal("new", File.ReadAllText(dest));

            // The first move removed the source, so a second move must throw and leave the
            // destination untouched.
            Assert.ThrowsAny<IOException>(() => Utils.MoveFile(source, dest));
            Assert.Equal("new", File.ReadAllText(dest));
        }

        [Fact]
        public void SearchInRegistryLooksBelowTheFirstSubkey()
        {
            // Points Mono's registry at the temp folder, and a unique key name keeps runs apart.
            // The value sits two levels below the searched key.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(temp, "registry"));
            string key = "SOFTWARE\\ProjectExporterTests" + Guid.NewGuid().ToString("N");
            using (var deep = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key + "\\first\\second"))
            {
                deep.SetValue("InstallDir", "C:\\Package");
            }
            try
            {
                string result = "";
                Utils.SearchInRegistry(key, "InstallDir", ref result);
                Assert.Equal("C:\\Package", result);
            }
            finally
            {
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void ContainsValueFindsPartOfAnyValueIgnoringCase()
        {
            TreeNodeEx root = new TreeNodeExReader(ewpFile).Node;

            // A case-insensitive substring of one Value is enough for a match.
            Assert.True(root.ContainsValue("LIB.A"));
            Assert.False(root.ContainsValue("other.a"));
        }
    }
}
