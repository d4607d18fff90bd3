/*
 * Checks that a FileSystemVisitor subclass walking a directory calls VisitFile for files at the
 * top level and two folders down.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace LanviVex.UnitTests
{
    public class FileSystemVisitorTests
    {
        /// <summary>
        /// Records only file names and ignores data, which the test passes as null.
        /// </summary>
        private class FileLister : FileSystemVisitor
        {
            public readonly List<string> Files = new List<string>();

            public override void VisitFile(FileInfo file, object data)
            {
                Files.Add(file.Name);
            }
        }

        [Fact]
        public void VisitDirectoryReachesEveryFileOfANestedFolder()
        {
            // A random folder name under the temp path keeps separate runs from sharing files.
            DirectoryInfo root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            File.WriteAllText(Path.Combine(root.FullName, "a.txt"), "a");
            DirectoryInfo deep = root.CreateSubdirectory("one").CreateSubdirectory("two");
            File.WriteAllText(Path.Combine(deep.FullName, "b.txt"), "b");
            FileLister lister = new FileLister();

            lister.VisitDirectory(root, null);
            // The tree is deleted before the assertion, so a failing assert does not leave it
            // behind.
            root.Delete(true);

            Assert.Equal(new[] { "a.txt", "b.txt" }, lister.Files);
        }
    }
}
