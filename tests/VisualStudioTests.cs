/*
 * Runs the Visual Studio wrapper end to end on a copy of the sample Calc solution: it finds the
 * single project and its output paths, builds and checks the Compiled event, launches the debug
 * build and waits for the file it writes, then breaks the source to get a failed build. A minimal
 * project file checks the output paths when no configuration is given.
 */
using System;
using System.IO;
using System.Threading;
using LanviVex.Resource.ResourceCreators;
using LanviVex.VisualStudio;
using Xunit;

namespace LanviVex.UnitTests
{
    public class VisualStudioTests
    {
        [Fact]
        public void FindsBuildsAndLaunchesTheProjectsOfASolution()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // If the tools variable is unset, it is pointed at a stub IDE folder above the test
            // binaries, with a trailing slash.
            if (Environment.GetEnvironmentVariable("VS90COMNTOOLS") == null)
            {
                Environment.SetEnvironmentVariable("VS90COMNTOOLS", Path.GetFullPath(Path.Combine(bin, "../../../../stubs/IDE")) + "/");
            }
            DirectoryResourceCreator creator = new DirectoryResourceCreator(
                new DirectoryInfo(Path.Combine(bin, "data/Calc")), new DirectoryInfo(Path.GetTempPath()));
            // Working on a copy keeps build outputs and the broken Program.cs away from the test
            // data.
            DirectoryInfo copy = (DirectoryInfo)creator.CreateResource();
            Solution solution = new Solution(new FileInfo(Path.Combine(copy.FullName, "Calc.sln")));
            bool compiled = false, failed = false;
            solution.Compiled += (s, e) => compiled = true;

            Project project = Assert.Single(solution.Projects);
            // Backslashes are replaced so the comparison holds whichever separator the project
            // file uses.
            Assert.Equal(Path.Combine(copy.FullName, "Calc/bin/Release/Calc.exe"), project.OutputReleaseAssembly.FullName.Replace('\\', '/'));
            Assert.False(solution.IsDebugCompiled);
            Assert.True(solution.Build());
            Assert.True(compiled);
            // A build is expected to produce the debug output only.
            Assert.True(project.IsDebugCompiled);
            Assert.False(project.IsRealeaseCompiled);

            new VsItem(project.OutputDebugAssembly).Launch();
            string launched = Path.Combine(project.OutputDebugAssembly.DirectoryName, "launched.txt");
            // Polls up to 300 times at 100 ms, about 30 seconds, because the launched program
            // writes its file some time after Launch returns.
            for (int i = 0; i < 300 && !File.Exists(launched); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(File.Exists(launched));

            // Appending text that is not C# makes the next build fail.
            File.AppendAllText(Path.Combine(copy.FullName, "Calc/Program.cs"), "not C#");
            project.CompileFailed += (s, e) => failed = true;
            Assert.False(project.Build());
            Assert.True(failed);

            string single = Path.Combine(copy.FullName, "Single.csproj");
            // The property group has no configuration condition, so debug and release outputs are
            // expected to resolve to the same file.
            File.WriteAllText(single, "<Project>\n  <PropertyGroup>\n    <OutputPath>out\\</OutputPath>\n    <AssemblyName>Single</AssemblyName>\n  </PropertyGroup>\n</Project>");
            Project one = new Project(new FileInfo(single));
            Assert.False(one.IsDebugCompiled);
            Assert.Equal(one.OutputDebugAssembly.FullName, one.OutputReleaseAssembly.FullName);
            creator.Dispose(copy);
        }
    }
}
